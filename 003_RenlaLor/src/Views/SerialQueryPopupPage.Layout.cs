/*
 * Builds the serial query popup's whole visual tree in code: a search row (entry plus a tappable
 * confirm icon), a two-tab view, and a cancel button inside a scrollable framed card. The detail
 * tab stacks the item detail section, hidden at first, with three message labels; of these, only
 * the empty-list label starts visible. The transaction tab holds a recycling ListView.
 * InitializeComponent assigns every view field and wires the entry focus events, the confirm tap
 * and the cancel click, so it must run before any field is used.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using RestSharp;
using RenlaLor.CustomRenderer;
using RenlaLor.Helpers;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace RenlaLor.Views
{
    public partial class SerialQueryPopupPage : PopupPage
    {
        string currentSearchText;

        /// <summary>
        /// These view fields are assigned only in InitializeComponent and stay null until it runs.
        /// </summary>
        CustomEntry UserEntry;
        StackLayout ItemDetailSection;
        Label ItemSerial;
        Label ActiveStatus;
        Label ItemLocationCode;
        Label ItemLocationDesc;
        Label ItemSkuCode;
        Label ItemSkuDesc;
        Label NoNetworkLabel;
        Label NoResultLabel;
        Label EmptyListLabel;
        ListView serialTransactionList;
        DataTemplate ItemsDataTemplate;

        public SerialQueryPopupPage()
        {
            InitializeComponent();
            Animation = new ScaleAnimation
            {
                PositionIn = MoveAnimationOptions.Center,
                PositionOut = MoveAnimationOptions.Center,
                ScaleIn = 1.2,
                ScaleOut = 0.8,
                DurationIn = 50,
                DurationOut = 100,
                EasingIn = Easing.SinOut,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true
            };
            // Works only after InitializeComponent, which creates UserEntry.
            UserEntry.Focus();
        }

        /// <summary>
        /// Colours and texts use dynamic resource keys, so they follow later changes to the
        /// resource dictionaries. LoadDataTemplate runs before the list is built because the list's
        /// ItemTemplate reads ItemsDataTemplate at that point. The final name scope registration
        /// lets FindByName resolve these views by their field names.
        /// </summary>
        void InitializeComponent()
        {
            HasKeyboardOffset = false;
            Animation = new ScaleAnimation
            {
                DurationIn = 50,
                DurationOut = 100,
                EasingIn = Easing.SinOut,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true,
                PositionIn = MoveAnimationOptions.Center,
                PositionOut = MoveAnimationOptions.Center,
                ScaleIn = 1.2,
                ScaleOut = 0.8
            };

            var scanImage = new Image { Source = "Scan.png", HeightRequest = 70, WidthRequest = 70 };
            scanImage.SetDynamicResource(IconTintColorEffect.TintColorProperty, "NormalButton");

            var titleLabel = new Label { FontSize = 14, HorizontalOptions = LayoutOptions.CenterAndExpand };
            titleLabel.SetDynamicResource(Label.TextProperty, "SerialQueryText");

            UserEntry = new CustomEntry
            {
                FontSize = 16,
                ClearButtonVisibility = ClearButtonVisibility.WhileEditing,
                MaxLength = 24,
                IsReadOnly = false
            };
            UserEntry.SetDynamicResource(Entry.PlaceholderColorProperty, "SearchPlaceholder");
            UserEntry.SetDynamicResource(Entry.PlaceholderProperty, "InputPlaceholderText");
            UserEntry.Focused += EntryFocused;
            UserEntry.Unfocused += EntryUnfocused;

            var searchFrame = new Frame
            {
                Style = (Style)Application.Current.Resources["SearchBarStyle"],
                Padding = new Thickness(5, 0),
                Content = UserEntry
            };

            var confirmIcon = new Image { Source = "Enter.png", HeightRequest = 30, WidthRequest = 30 };
            confirmIcon.SetDynamicResource(IconTintColorEffect.TintColorProperty, "ButtonIcon");

            var confirmTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            confirmTap.Tapped += ConfirmTapped;

            var confirmFrame = new Frame
            {
                Margin = new Thickness(0, 6, 10, 6),
                Padding = new Thickness(10, 0),
                CornerRadius = 10,
                Content = confirmIcon
            };
            confirmFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "InfoButton");
            confirmFrame.GestureRecognizers.Add(confirmTap);

            var searchRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Children = { searchFrame, confirmFrame }
            };

            ItemSerial = new Label { FontSize = 12, HorizontalOptions = LayoutOptions.StartAndExpand };
            ActiveStatus = new Label { FontSize = 11 };

            var serialFrame = new Frame
            {
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(10, 0),
                Content = new StackLayout { Spacing = 0, Children = { ItemSerial, ActiveStatus } }
            };

            ItemLocationCode = new Label { FontSize = 14 };
            ItemLocationDesc = new Label { FontSize = 12 };
            ItemSkuCode = new Label { Text = "-", FontSize = 14 };
            ItemSkuDesc = new Label { Text = "-", FontSize = 12 };

            ItemDetailSection = new StackLayout
            {
                Margin = new Thickness(10, 5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 5,
                IsVisible = false,
                Children =
                {
                    serialFrame,
                    new StackLayout
                    {
                        Spacing = 5,
                        Children =
                        {
                            CreateCard("Location.png", ItemLocationCode, ItemLocationDesc),
                            CreateCard("Box.png", ItemSkuCode, ItemSkuDesc)
                        }
                    }
                }
            };

            NoNetworkLabel = CreateMessageLabel("NetworkErrorText", false);
            NoResultLabel = CreateMessageLabel("NoResultText", false);
            EmptyListLabel = CreateMessageLabel("NoValidText", true);

            var detailTab = CreateTabItem(new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { ItemDetailSection, NoNetworkLabel, NoResultLabel, EmptyListLabel }
            });
            detailTab.SetDynamicResource(TabViewItem.TextProperty, "DetailText");

            LoadDataTemplate();
            serialTransactionList = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsPullToRefreshEnabled = false,
                ItemTemplate = ItemsDataTemplate
            };

            var transactionTab = CreateTabItem(new StackLayout
            {
                Margin = new Thickness(10, 5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 5,
                Children = { serialTransactionList }
            });
            transactionTab.Text = "Transaction";

            var tabView = new TabView
            {
                TabStripPlacement = TabStripPlacement.Top,
                IsTabTransitionEnabled = false,
                TabContentBackgroundColor = Color.Transparent,
                TabContentHeight = 20,
                TabStripHeight = 40,
                TabIndicatorHeight = 5,
                Margin = new Thickness(10, 5),
                IsSwipeEnabled = false,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            tabView.SetDynamicResource(TabView.TabStripBackgroundColorProperty, "TabStrip");
            tabView.SetDynamicResource(TabView.TabIndicatorColorProperty, "TabIndicator");
            tabView.SetDynamicResource(VisualElement.BackgroundColorProperty, "TabBackground");
            tabView.TabItems.Add(detailTab);
            tabView.TabItems.Add(transactionTab);

            var cancelButton = new Button
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 35,
                CornerRadius = 10,
                Margin = new Thickness(10, 0),
                Padding = new Thickness(0),
                FontFamily = "Inter-SemiBold"
            };
            cancelButton.SetDynamicResource(Button.TextProperty, "CancelText");
            cancelButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "NormalButton");
            cancelButton.SetDynamicResource(Button.TextColorProperty, "NormalButtonLabel");
            cancelButton.Clicked += Cancel_Clicked;

            var popupFrame = new Frame
            {
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 20, 0, 10),
                Content = new ScrollView
                {
                    BackgroundColor = Color.Transparent,
                    Content = new StackLayout
                    {
                        Spacing = 5,
                        Children = { scanImage, titleLabel, searchRow, tabView, cancelButton }
                    }
                }
            };
            popupFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PopupBackground");

            Content = new StackLayout
            {
                Margin = new Thickness(20, 50),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { popupFrame }
            };

            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            var scope = (Xamarin.Forms.Internals.INameScope)nameScope;
            scope.RegisterName("UserEntry", UserEntry);
            scope.RegisterName("ItemDetailSection", ItemDetailSection);
            scope.RegisterName("ItemSerial", ItemSerial);
            scope.RegisterName("ActiveStatus", ActiveStatus);
            scope.RegisterName("ItemLocationCode", ItemLocationCode);
            scope.RegisterName("ItemLocationDesc", ItemLocationDesc);
            scope.RegisterName("ItemSkuCode", ItemSkuCode);
            scope.RegisterName("ItemSkuDesc", ItemSkuDesc);
            scope.RegisterName("NoNetworkLabel", NoNetworkLabel);
            scope.RegisterName("NoResultLabel", NoResultLabel);
            scope.RegisterName("EmptyListLabel", EmptyListLabel);
            scope.RegisterName("serialTransactionList", serialTransactionList);
        }

        /// <summary>
        /// Places the icon in a 20-wide column spanning both auto-height rows, with the title in
        /// the top row and the subtitle below it. It also sets the subtitle's text colour on the
        /// caller's label.
        /// </summary>
        Frame CreateCard(string iconFile, Label titleLabel, Label subtitleLabel)
        {
            var icon = new Image { Source = iconFile, Margin = new Thickness(0, 5), HeightRequest = 20 };
            icon.SetDynamicResource(IconTintColorEffect.TintColorProperty, "Icon");
            subtitleLabel.SetDynamicResource(Label.TextColorProperty, "Subtitle");

            var grid = new Grid
            {
                ColumnSpacing = 5,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 20 },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            grid.Children.Add(icon, 0, 0);
            Grid.SetRowSpan(icon, 2);
            grid.Children.Add(titleLabel, 1, 0);
            grid.Children.Add(subtitleLabel, 1, 1);

            var card = new Frame { CornerRadius = 10, Padding = new Thickness(5), Content = grid };
            card.SetDynamicResource(VisualElement.BackgroundColorProperty, "CardBackground");
            return card;
        }

        /// <summary>
        /// Centres the text in the remaining vertical space; the text and colour come from resource
        /// keys.
        /// </summary>
        Label CreateMessageLabel(string textKey, bool isVisible)
        {
            var label = new Label
            {
                FontFamily = "Inter-SemiBold",
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = isVisible
            };
            label.SetDynamicResource(Label.TextProperty, textKey);
            label.SetDynamicResource(Label.TextColorProperty, "Subtitle");
            return label;
        }

        TabViewItem CreateTabItem(View content)
        {
            var item = new TabViewItem
            {
                FontFamily = "Inter-SemiBold",
                FontSize = 12,
                Content = content
            };
            item.SetDynamicResource(TabViewItem.TextColorProperty, "TabText");
            item.SetDynamicResource(TabViewItem.TextColorSelectedProperty, "TabSelectedText");
            return item;
        }
    }
}
