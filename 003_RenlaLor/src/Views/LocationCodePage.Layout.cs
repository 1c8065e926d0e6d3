/*
 * Builds the location-selection page in code. The page has an offline banner, a nav bar with
 * settings and sign-out taps, a search entry that feeds Handle_TextChanged, a highlighted card for
 * the recently accessed location, the full location list and an empty-list message. Most sections
 * start hidden, and fields hold them so their visibility and text can be changed after layout. The
 * list binds Locations, RefreshCommand and IsBusy from the binding context and builds its rows
 * through LocationItemTemplate.
 */
using Acr.UserDialogs;
using RenlaLor.Models;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    public partial class LocationCodePage : ContentPage
    {
        /// <summary>
        /// The labels start hidden or without text, and they are filled in after the layout is
        /// built.
        /// </summary>
        private Label offlineTag, SearchResultLabel, NoResultLabel, RecentlyAccessLabel, RecentAccessDescription, RecentAccessEntity, AllWarehouseLabel;
        private Frame settingButton, signoutButton, RecentAccessListView;
        private ListView GroupsListView;
        private StackLayout NoWarehouseMsg;

        /// <summary>
        /// Texts and colours set with SetDynamicResource follow later changes to the application
        /// resources without the layout being rebuilt.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = Application.Current.Resources;
            var defaultFontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));

            Style = (Style)resources["PageStyle"];

            var rootLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };
            rootLayout.SetDynamicResource(BackgroundColorProperty, "PageBackground");

            offlineTag = new Label
            {
                Text = "Offline",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                Margin = new Thickness(0),
                Padding = new Thickness(0, 2),
                IsVisible = false
            };
            offlineTag.SetDynamicResource(BackgroundColorProperty, "DangerLabel");
            rootLayout.Children.Add(offlineTag);

            // Navigation bar with settings and sign-out buttons
            var navBar = new Frame { Style = (Style)resources["NavBarStyle"] };
            var navGrid = new Grid
            {
                ColumnSpacing = 10,
                Margin = new Thickness(5, 0, 10, 0),
                Padding = new Thickness(0, 5, 0, 0)
            };
            navGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            navGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            navGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });
            navGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });

            settingButton = new Frame
            {
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent
            };
            Grid.SetColumn(settingButton, 1);
            var settingsTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            settingsTap.Tapped += SettingsTapped;
            settingButton.GestureRecognizers.Add(settingsTap);
            var settingIcon = new Image
            {
                Source = "Setting.png",
                Aspect = Aspect.AspectFill
            };
            settingIcon.SetDynamicResource(IconTintColorEffect.TintColorProperty, "NavIcon");
            settingButton.Content = settingIcon;
            navGrid.Children.Add(settingButton);

            signoutButton = new Frame
            {
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent
            };
            Grid.SetColumn(signoutButton, 2);
            var signOutTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            signOutTap.Tapped += SignOutTapped;
            signoutButton.GestureRecognizers.Add(signOutTap);
            var signOutIcon = new Image
            {
                Source = "SignOut.png",
                Aspect = Aspect.AspectFill
            };
            signOutIcon.SetDynamicResource(IconTintColorEffect.TintColorProperty, "NavIcon");
            signoutButton.Content = signOutIcon;
            navGrid.Children.Add(signoutButton);

            navBar.Content = navGrid;
            rootLayout.Children.Add(navBar);

            var titleLabel = new Label { Style = (Style)resources["PageTitleStyle"] };
            titleLabel.SetDynamicResource(Label.TextProperty, "LocationText");
            rootLayout.Children.Add(titleLabel);

            var subtitleLabel = new Label { Style = (Style)resources["PageSubtitleStyle"] };
            subtitleLabel.SetDynamicResource(Label.TextProperty, "LocationDescText");
            rootLayout.Children.Add(subtitleLabel);

            // Search bar
            var searchFrame = new Frame { Style = (Style)resources["SearchBarStyle"] };
            var searchLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var searchIcon = new Image
            {
                Source = "Search.png",
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(10, 0, 0, 0)
            };
            searchIcon.SetDynamicResource(IconTintColorEffect.TintColorProperty, "SearchIcon");
            searchLayout.Children.Add(searchIcon);

            var searchEntry = new CustomRenderer.CustomEntry { ReturnType = ReturnType.Search };
            searchEntry.TextChanged += Handle_TextChanged;
            searchEntry.SetDynamicResource(Entry.PlaceholderColorProperty, "SearchPlaceholder");
            searchEntry.SetDynamicResource(Entry.PlaceholderProperty, "SearchPlaceholderText");
            searchLayout.Children.Add(searchEntry);

            searchFrame.Content = searchLayout;
            rootLayout.Children.Add(searchFrame);

            SearchResultLabel = new Label
            {
                FontFamily = "Inter-SemiBold",
                FontSize = 20,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(10, 0),
                Padding = new Thickness(0),
                IsVisible = false
            };
            SearchResultLabel.SetDynamicResource(Label.TextProperty, "SearchResultText");
            SearchResultLabel.SetDynamicResource(Label.TextColorProperty, "NormalLabel");
            rootLayout.Children.Add(SearchResultLabel);

            NoResultLabel = new Label
            {
                TextColor = Color.FromRgb(120, 120, 120),
                FontFamily = "Inter-Medium",
                FontSize = 14,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(10, 0),
                Padding = new Thickness(0),
                IsVisible = false
            };
            NoResultLabel.SetDynamicResource(Label.TextProperty, "NoResultText");
            rootLayout.Children.Add(NoResultLabel);

            RecentlyAccessLabel = new Label
            {
                FontSize = 20,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(10, 0),
                IsVisible = false
            };
            RecentlyAccessLabel.SetDynamicResource(Label.TextProperty, "RecentlyAccessText");
            RecentlyAccessLabel.SetDynamicResource(Label.TextColorProperty, "ListTitle");
            rootLayout.Children.Add(RecentlyAccessLabel);

            // Most recently accessed location
            RecentAccessListView = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                HasShadow = false,
                BorderColor = Color.Transparent,
                IsVisible = false
            };
            RecentAccessListView.SetDynamicResource(BackgroundColorProperty, "PageBackground");

            var recentItemFrame = new Frame
            {
                Style = (Style)resources["ListItemStyle"],
                Margin = new Thickness(10, 5),
                Padding = new Thickness(15, 10),
                BackgroundColor = Color.FromRgb(0, 133, 255)
            };
            var recentItemTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            recentItemTap.Tapped += RecentItemTapped;
            recentItemFrame.GestureRecognizers.Add(recentItemTap);

            var recentItemLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var recentTextLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 1
            };

            RecentAccessDescription = new Label
            {
                FontSize = defaultFontSize,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            recentTextLayout.Children.Add(RecentAccessDescription);

            var entityLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var entityCaption = new Label
            {
                TextColor = Color.White,
                FontSize = defaultFontSize
            };
            entityCaption.SetDynamicResource(Label.TextProperty, "EntityText");
            entityLayout.Children.Add(entityCaption);

            RecentAccessEntity = new Label
            {
                TextColor = Color.White,
                FontSize = defaultFontSize,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            entityLayout.Children.Add(RecentAccessEntity);

            recentTextLayout.Children.Add(entityLayout);
            recentItemLayout.Children.Add(recentTextLayout);

            var enterIcon = new Image
            {
                Source = "Enter.png",
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 30
            };
            enterIcon.SetValue(IconTintColorEffect.TintColorProperty, Color.White);
            recentItemLayout.Children.Add(enterIcon);

            recentItemFrame.Content = recentItemLayout;
            RecentAccessListView.Content = recentItemFrame;
            rootLayout.Children.Add(RecentAccessListView);

            AllWarehouseLabel = new Label
            {
                FontFamily = "Inter-SemiBold",
                FontSize = 20,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(10, 0),
                IsVisible = false
            };
            AllWarehouseLabel.SetDynamicResource(Label.TextProperty, "AllLocationText");
            AllWarehouseLabel.SetDynamicResource(Label.TextColorProperty, "ListTitle");
            rootLayout.Children.Add(AllWarehouseLabel);

            // List of all locations
            GroupsListView = new ListView
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.Fill
            };
            GroupsListView.SetBinding(ListView.ItemsSourceProperty, "Locations");
            GroupsListView.SetBinding(ListView.RefreshCommandProperty, "RefreshCommand");
            GroupsListView.SetBinding(ListView.IsRefreshingProperty, "IsBusy");

            var itemTemplate = new DataTemplate();
            var templateLoader = new LocationItemTemplate
            {
                parentValues = new object[] { itemTemplate, GroupsListView, rootLayout, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)itemTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
            GroupsListView.ItemTemplate = itemTemplate;
            rootLayout.Children.Add(GroupsListView);

            // Message shown when there are no locations
            NoWarehouseMsg = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 0,
                IsVisible = false
            };

            var noWarehouseTitle = new Label
            {
                TextColor = Color.FromRgb(137, 137, 137),
                FontFamily = "Inter-SemiBold",
                FontSize = defaultFontSize,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            noWarehouseTitle.SetDynamicResource(Label.TextProperty, "NoWarehouseText");
            NoWarehouseMsg.Children.Add(noWarehouseTitle);

            var noWarehouseDescription = new Label
            {
                TextColor = Color.FromRgb(137, 137, 137),
                FontFamily = "Inter-Regular",
                FontSize = defaultFontSize,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            noWarehouseDescription.SetDynamicResource(Label.TextProperty, "NoWarehouseDescText");
            NoWarehouseMsg.Children.Add(noWarehouseDescription);

            rootLayout.Children.Add(NoWarehouseMsg);

            Content = rootLayout;
        }

        /// <summary>
        /// Row of the location list: the location's description and entity on a card; a tap goes to
        /// the page's OnItemTapped with the card as sender.
        /// </summary>
        private sealed class LocationItemTemplate
        {
            internal object[] parentValues;
            /// <summary>
            /// This must be set before the list loads any row, because LoadDataTemplate subscribes
            /// root.OnItemTapped.
            /// </summary>
            internal LocationCodePage root;

            /// <summary>
            /// The ListView calls this for each cell it creates, so every row gets its own frame
            /// and tap recognizer.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var resources = Application.Current.Resources;
                var defaultFontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));

                var itemFrame = new Frame
                {
                    Style = (Style)resources["ListItemStyle"],
                    Margin = new Thickness(10, 5),
                    Padding = new Thickness(15, 10)
                };
                var itemTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                itemTap.Tapped += root.OnItemTapped;
                itemFrame.GestureRecognizers.Add(itemTap);

                var textLayout = new StackLayout { Spacing = 1 };
                var description = new Label { FontSize = defaultFontSize };
                // Description and Entity resolve against the row's item, which the ListView sets
                // as the cell's binding context.
                description.SetBinding(Label.TextProperty, "Description");
                textLayout.Children.Add(description);

                var entityLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
                var entityCaption = new Label { FontSize = defaultFontSize };
                entityCaption.SetDynamicResource(Label.TextProperty, "EntityText");
                entityLayout.Children.Add(entityCaption);
                var entity = new Label { FontSize = defaultFontSize };
                entity.SetBinding(Label.TextProperty, "Entity");
                entityLayout.Children.Add(entity);
                textLayout.Children.Add(entityLayout);

                itemFrame.Content = textLayout;
                return new ViewCell { View = itemFrame };
            }
        }
    }
}
