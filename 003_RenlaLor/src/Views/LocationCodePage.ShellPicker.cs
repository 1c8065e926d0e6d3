/*
 * Shows a page of location codes as tappable cards, lets the user pick one, stores the choice in
 * shared static fields and then pops back to the previous page. The constructor installs a cell
 * template built in code and starts the data load without awaiting it. LoadData fetches the codes,
 * adds a placeholder entry with ID 0 and sorts the list before binding it. Tapping a card reads
 * the item bound to it. The placeholder is accepted at once, while any other code needs a Yes
 * answer first. The chosen ID and code stay in StaticVariables for the page returned to.
 */
using RenlaLor.Helpers;
using RenlaLor.Model;
using RenlaLor.Resources;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationCodePage : ContentPage
    {
        public LocationCodePage()
        {
            InitializeComponent();
            // The template is assigned before the load starts, so rows already use these cards
            // when ItemsSource is set later.
            LocationCodeListView.ItemTemplate = new DataTemplate(CreateLocationCodeCell);
            // The task is discarded, so the constructor returns at once and the list stays empty
            // until the fetch completes. Any exception from the load is not seen here.
            _ = LoadData();

            Title = AppResources.SelectLocationTitle;
        }

        /// <summary>
        /// Builds one card per item. The two text labels bind to the item's Description and Entity.
        /// The caption text, colours and icon tint come from dynamic resources, so a change to
        /// those resources also updates cells already shown.
        /// </summary>
        ViewCell CreateLocationCodeCell()
        {
            var descriptionLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            descriptionLabel.SetBinding(Label.TextProperty, "Description");
            descriptionLabel.SetDynamicResource(Label.TextColorProperty, "ListItemPrimaryLabel");

            var entityCaptionLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label))
            };
            entityCaptionLabel.SetDynamicResource(Label.TextProperty, "EntityText");
            entityCaptionLabel.SetDynamicResource(Label.TextColorProperty, "ListItemSecondaryLabel");

            var entityLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            entityLabel.SetBinding(Label.TextProperty, "Entity");
            entityLabel.SetDynamicResource(Label.TextColorProperty, "ListItemSecondaryLabel");

            var entityLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { entityCaptionLabel, entityLabel }
            };

            var textLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 1,
                Children = { descriptionLabel, entityLayout }
            };

            var enterIcon = new Image
            {
                Source = ImageSource.FromFile("Enter.png"),
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 30
            };
            enterIcon.SetDynamicResource(IconTintColorEffect.TintColorProperty, "ListItemIcon");

            var itemFrame = new Frame
            {
                Margin = new Thickness(10, 5),
                Padding = new Thickness(15, 10),
                HasShadow = true,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { textLayout, enterIcon }
                }
            };
            // Page resources are checked before application resources. If neither defines
            // ListItemStyle, the frame keeps the settings given above.
            if (Resources.TryGetValue("ListItemStyle", out var itemStyle) || Application.Current.Resources.TryGetValue("ListItemStyle", out itemStyle))
                itemFrame.Style = (Style)itemStyle;

            // The gesture sits on the inner frame, so OnItemTapped receives that frame as sender.
            // Its BindingContext is inherited from the cell's item.
            var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGesture.Tapped += OnItemTapped;
            itemFrame.GestureRecognizers.Add(tapGesture);

            // The outer frame takes the page background, so the area around the inner frame's
            // margin matches the page.
            var outerFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                HasShadow = false,
                BorderColor = Color.Transparent,
                Content = itemFrame
            };
            outerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackground");

            return new ViewCell { View = outerFrame };
        }

        async Task LoadData()
        {
            var results = await General.GetLocationCodes(false);

            // The placeholder is inserted first, but the sort below moves it by its AreaCode, Row,
            // Pillar and Level values. Where it ends up depends on whatever values those fields
            // hold by default.
            results.Insert(0, new LocationCodeObject() {  ID = 0, Code = "NONAME" });

            // OrderBy and ThenBy are stable sorts, so rows with equal keys keep the order the
            // fetch returned them in.
            LocationCodeListView.ItemsSource = results
                                                    .OrderBy(row => row.AreaCode)
                                                    .ThenBy(row => row.Row)
                                                    .ThenBy(row => row.Pillar)
                                                    .ThenBy(row => row.Level)
                                                    .ToList();
        }
        private async void OnItemTapped(object sender, EventArgs e)
        {
            // A sender that is not a View, or one whose context is not a LocationCodeObject, is
            // ignored.
            if (sender is View view)
            {
                var locationCode = view.BindingContext as LocationCodeObject;

                if (locationCode == null)
                    return;

                // The placeholder skips the confirmation dialog and stores the fixed values "0"
                // and "NONAME".
                if (locationCode.ID == 0)
                {
                    StaticVariables.LocationScanID = "0";
                    StaticVariables.LocationScanCode = "NONAME";

                    await DisplayAlert(AppResources.SuccessTitle, AppResources.SuccessTransferForLocation + " - " + StaticVariables.LocationScanCode, AppResources.OK);

                    await Shell.Current.Navigation.PopAsync();
                    return;

                }

                if (await this.DisplayAlert("", "" + AppResources.TransferToLocation + locationCode.Code + "?", AppResources.Yes, AppResources.No))
                {
                    // The ID is stored as text, so an ID of 42 becomes "42".
                    StaticVariables.LocationScanID = locationCode.ID + "";
                    StaticVariables.LocationScanCode = locationCode.Code;

                    await DisplayAlert(AppResources.SuccessTitle, AppResources.SuccessTransferForLocation + " - " + StaticVariables.LocationScanCode, AppResources.OK);

                    // On a No answer, the stored values stay unchanged and the page remains open.
                    await Shell.Current.Navigation.PopAsync();
                }
            }
        }
    }
}
