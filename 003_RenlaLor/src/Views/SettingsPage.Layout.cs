/*
 * Builds the settings page in code: a back bar wired to BackTapped, a title, a search entry wired
 * to Handle_TextChanged, and a scrollable list of setting rows. Each row is a Frame from
 * CreateListItem holding a label, an optional switch or arrow icon, and an optional tap handler.
 * Most texts come from dynamic resources, so changing a resource relabels the page.
 */
using RenlaLor.CustomRenderer;
using RenlaLor.Helpers;
using RenlaLor.Services;
using System;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;

namespace RenlaLor.Views
{
    public partial class SettingsPage : ContentPage
    {
        /// <summary>
        /// Set to this page as the first step of InitializeComponent.
        /// </summary>
        private SettingsPage settingsPage;
        /// <summary>
        /// Null until InitializeComponent builds each row.
        /// </summary>
        private Frame Search, RfidReader, ScanningSound, ScanningPower, AutoQuery, Prefix, DarkMode, Language, UploadLogs, DefaultSetting;
        private StackLayout SettingList;

        private void InitializeComponent()
        {
            settingsPage = this;
            Style = GetStyle("PageStyle");

            var pageLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };

            // Navigation bar
            var backIcon = new Image
            {
                Source = "Back.png",
                HeightRequest = 35
            };
            backIcon.SetDynamicResource(IconTintColorEffect.TintColorProperty, "BackIcon");
            var backFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.Start,
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 5, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                Content = backIcon
            };
            var homeLabel = new Label { Style = GetStyle("FromPageLabelStyle") };
            homeLabel.SetDynamicResource(Label.TextProperty, "Home");
            var navBar = new Frame
            {
                Style = GetStyle("NavBarStyle"),
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { backFrame, homeLabel }
                }
            };
            var backTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            backTap.Tapped += BackTapped;
            navBar.GestureRecognizers.Add(backTap);
            pageLayout.Children.Add(navBar);

            // Title
            var titleLabel = new Label { Style = GetStyle("PageTitleStyle") };
            titleLabel.SetDynamicResource(Label.TextProperty, "Settings");
            pageLayout.Children.Add(titleLabel);

            // Search bar
            var searchIcon = new Image
            {
                Source = "Search.png",
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(10, 0, 0, 0)
            };
            searchIcon.SetDynamicResource(IconTintColorEffect.TintColorProperty, "SearchIcon");
            var searchEntry = new CustomEntry { ReturnType = ReturnType.Search };
            searchEntry.SetDynamicResource(Entry.PlaceholderColorProperty, "SearchPlaceholder");
            searchEntry.SetDynamicResource(Entry.PlaceholderProperty, "SearchPlaceholderText");
            searchEntry.TextChanged += Handle_TextChanged;
            Search = new Frame
            {
                Style = GetStyle("SearchBarStyle"),
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { searchIcon, searchEntry }
                }
            };
            pageLayout.Children.Add(Search);

            // Setting items
            SettingList = new StackLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(10, 10),
                Spacing = 10
            };

            RfidReader = CreateListItem("ListItemStyle", CreateItemLabel("ReaderText"), CreateEnterIcon(), RfidReaderTapped);
            SettingList.Children.Add(RfidReader);

            ScanningSound = CreateListItem("ListItemStyle", CreateItemLabel("ScanningSoundText"), CreateSwitch("ScanSound", null), null);
            SettingList.Children.Add(ScanningSound);

            ScanningPower = CreateListItem("ListItemStyle", CreateItemLabel("ScanningPowerText"), CreateEnterIcon(), ScanningPowerTapped);
            SettingList.Children.Add(ScanningPower);

            AutoQuery = CreateListItem("ListItemStyle", CreateItemLabel("AutoQueryText"), CreateSwitch("AutoQuery", AutoQueryToggled), null);
            SettingList.Children.Add(AutoQuery);

            Prefix = CreateListItem("ListItemStyle", CreateItemLabel("PrefixText"), CreateEnterIcon(), PrefixTapped);
            SettingList.Children.Add(Prefix);

            DarkMode = CreateListItem("ListItemStyle", CreateItemLabel("DarkModeText"), CreateSwitch("DarkMode", AppearanceToggled), null);
            SettingList.Children.Add(DarkMode);

            var languageLabel = new Label
            {
                Text = "Language | Bahasa | 语言设置",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Language = CreateListItem("ListItemStyle", languageLabel, CreateEnterIcon(), LanguageTapped);
            SettingList.Children.Add(Language);

            var uploadLabel = new Label
            {
                Text = "Upload Logs",
                TextColor = Color.White,
                FontSize = 18,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            UploadLogs = CreateListItem("ListItemStyle", uploadLabel, null, UploadTapped);
            SettingList.Children.Add(UploadLogs);

            var defaultLabel = CreateItemLabel("SetDefaultText");
            defaultLabel.TextColor = Color.White;
            DefaultSetting = CreateListItem("ListItemSelectedStyle", defaultLabel, null, DefaultSettingTapped);
            SettingList.Children.Add(DefaultSetting);

            pageLayout.Children.Add(SettingList);

            Content = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = pageLayout
            };
        }

        private static Style GetStyle(string key)
        {
            // Throws if the stored value is not a Style.
            return (Style)Application.Current.Resources[key];
        }

        private static Label CreateItemLabel(string textKey)
        {
            var label = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            label.SetDynamicResource(Label.TextProperty, textKey);
            return label;
        }

        private static Image CreateEnterIcon()
        {
            var icon = new Image
            {
                Source = "Enter.png",
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 20
            };
            icon.SetDynamicResource(IconTintColorEffect.TintColorProperty, "ListItemIcon");
            return icon;
        }

        private static CustomSwitch CreateSwitch(string bindingPath, EventHandler<ToggledEventArgs> toggled)
        {
            var toggle = new CustomSwitch
            {
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(-5, 0),
                VerticalOptions = LayoutOptions.Center
            };
            toggle.SetValue(CustomSwitch.SwitchOnColorProperty, Color.FromHex("#0085FF"));
            toggle.SetValue(CustomSwitch.SwitchOffColorProperty, Color.FromHex("#BBBBBB"));
            // The path resolves against the inherited BindingContext, so "DarkMode" needs a
            // matching property there.
            toggle.SetBinding(Switch.IsToggledProperty, bindingPath);
            // Switches without a handler, such as ScanSound, change only through the binding.
            if (toggled != null)
                toggle.Toggled += toggled;
            return toggle;
        }

        private static Frame CreateListItem(string styleKey, Label label, View accessory, EventHandler tapped)
        {
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            row.Children.Add(label);
            // Rows passed a null accessory, like Upload Logs, show only the label.
            if (accessory != null)
                row.Children.Add(accessory);

            // StyleId mirrors the visible text, or is empty when the label has none.
            var item = new Frame
            {
                Style = GetStyle(styleKey),
                StyleId = label.Text ?? "",
                Content = row
            };
            // The settings search matches the text the row shows, in the language shown.
            label.PropertyChanged += (sender, e) => { if (e.PropertyName == Label.TextProperty.PropertyName) item.StyleId = label.Text ?? ""; };
            // Rows without a handler, such as the switch rows, ignore taps on the frame.
            if (tapped != null)
            {
                var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                tap.Tapped += tapped;
                item.GestureRecognizers.Add(tap);
            }
            return item;
        }
    }
}
