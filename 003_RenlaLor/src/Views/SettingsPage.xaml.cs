/*
 * Code-behind for a settings screen whose SettingsViewModel is the binding context. Tap handlers
 * open sub-pages or popups for reader, power, prefix, limit and language choices. Toggles and the
 * reset action write straight into GlobalSettings, except ScanSound and AutoQuery, which stay in
 * the view model until the page disappears. Each handler disables the whole page while it works,
 * so a second tap cannot start another navigation or popup before the first one finishes.
 */
using Rg.Plugins.Popup.Services;
using RenlaLor.Helpers;
using RenlaLor.Theme;
using RenlaLor.ViewModels;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        private SettingsViewModel viewModel;

        /// <summary>
        /// fromPage is a key ("Location" or "Main") that LanguageTapped checks; fromPageName is the
        /// display text, which it rewrites in the new language.
        /// </summary>
        public SettingsPage(string fromPage, string fromPageName)
        {
            InitializeComponent();
            BindingContext = viewModel = new SettingsViewModel();
            viewModel.FromPage = fromPage;
            viewModel.FromPageName = fromPageName;
        }

        /// <summary>
        /// Filters the settings list by matching the search text against each Frame's StyleId,
        /// ignoring case and surrounding spaces. For example, "sca" keeps a frame with StyleId
        /// "ScanningPower" and hides one with "Language".
        /// </summary>
        private void Handle_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Copies the children first, so changing visibility does not interfere with the loop.
            var x = SettingList.Children.ToList();
            if (string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                foreach (View frame in x)
                {
                    if (frame is Frame)
                    {
                        frame.IsVisible = true;
                    }
                }
            }
            else
            {
                // Only Frame children are ever hidden; every other child is set visible in this
                // branch.
                foreach (View frame in x)
                {
                    if (frame is Frame &&
                        !frame.StyleId.ToUpper().Contains(e.NewTextValue.Trim().ToUpper()))
                    {
                        frame.IsVisible = false;
                    }
                    else
                    {
                        frame.IsVisible = true;
                    }
                }
            }
        }

        private async void BackTapped(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            await Navigation.PopAsync(false);
            this.IsEnabled = true;
        }

        private async void RfidReaderTapped(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            await Navigation.PushAsync(new ReaderList(viewModel.Title), false);
            this.IsEnabled = true;
        }

        private async void ScanningPowerTapped(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            await Navigation.PushAsync(new ScanningPowerPage(viewModel.Title), false);
            this.IsEnabled = true;
        }
        /// <summary>
        /// Runs only when auto query is being switched on. The server must answer a ping within the
        /// 350 ms timeout and with a round trip of at most 100 ms, or the switch is turned back
        /// off.
        /// </summary>
        private async void AutoQueryToggled(object sender, ToggledEventArgs e)
        {
            this.IsEnabled = false;
            if (viewModel.AutoQuery)
            {
                using (var pinger = new Ping())
                {
                    try
                    {
                        if (GlobalSettings.ServerHost.Split(":", StringSplitOptions.RemoveEmptyEntries).Length >= 1)
                        {
                            var HostWithoutHeader = GlobalSettings.ServerHost.Split("//", StringSplitOptions.RemoveEmptyEntries)[1];
                            var IpAddress = HostWithoutHeader.Split(":", StringSplitOptions.RemoveEmptyEntries)[0];
                            var reply = pinger.Send(IpAddress, 350);
                            if (reply.Status == IPStatus.Success)
                            {
                                // A 120 ms reply is rejected and shows the popup; an 80 ms reply
                                // leaves auto query on.
                                if (reply.RoundtripTime > 100)
                                {
                                    object msg;
                                    Application.Current.Resources.TryGetValue("HighPingErrorText", out msg);
                                    InfoPopupPage popupView = new InfoPopupPage(msg.ToString());
                                    await PopupNavigation.Instance.PushAsync(popupView, true);

                                    viewModel.AutoQuery = false;
                                }
                            }
                            else
                            {
                                object msg;
                                Application.Current.Resources.TryGetValue("HighPingErrorText", out msg);
                                InfoPopupPage popupView = new InfoPopupPage(msg.ToString());
                                await PopupNavigation.Instance.PushAsync(popupView, true);

                                viewModel.AutoQuery = false;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        viewModel.AutoQuery = false;
                    }
                }
            }
            this.IsEnabled = true;
        }

        private async void PrefixTapped(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            await Navigation.PushAsync(new ScanningPrefixPage(viewModel.Title), false);
            this.IsEnabled = true;
        }

        private async void UploadTapped(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            // UploadFile is not awaited, so the page is re-enabled as soon as the call returns.
            FileUploadHelper fileUploadHelper = new FileUploadHelper();
            fileUploadHelper.UploadFile();
            this.IsEnabled = true;
        }

        private async void ScanningLimitTapped(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            ScanningLimitPopupPage popupView = new ScanningLimitPopupPage();
            await PopupNavigation.Instance.PushAsync(popupView, true);
            this.IsEnabled = true;
        }

        private void AppearanceToggled(object sender, ToggledEventArgs e)
        {
            this.IsEnabled = false;
            // Acts only when the toggle differs from the stored setting, so a repeated event with
            // the same value does nothing.
            if (viewModel.DarkMode != GlobalSettings.DarkMode)
            {
                GlobalSettings.DarkMode = !GlobalSettings.DarkMode;
                if (GlobalSettings.DarkMode)
                {
                    Application.Current.Resources.MergedDictionaries.Remove(new LightTheme());
                    Application.Current.Resources.MergedDictionaries.Add(new DarkTheme());
                }
                else
                {
                    Application.Current.Resources.MergedDictionaries.Remove(new DarkTheme());
                    Application.Current.Resources.MergedDictionaries.Add(new LightTheme());
                }
            }
            this.IsEnabled = true;
        }

        private async void LanguageTapped(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            LanguageSelectionPopupPage popupView = new LanguageSelectionPopupPage();
            await PopupNavigation.Instance.PushAsync(popupView, true);
            // PagePopupTask resolves to true when a language was chosen. The back label is then
            // reloaded from the resources in the new language.
            if (await popupView.PagePopupTask)
            {
                object loc;
                Application.Current.Resources.TryGetValue("LocationText", out loc);
                object main;
                Application.Current.Resources.TryGetValue("MainText", out main);
                if (viewModel.FromPage == "Location")
                {
                    viewModel.FromPageName = loc.ToString();
                }
                else if (viewModel.FromPage == "Main")
                {
                    viewModel.FromPageName = main.ToString();
                }
            }
            this.IsEnabled = true;
        }

        private async void DefaultSettingTapped(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            // The awaited push gives no answer. SetDefault runs only through the callback, when
            // the dialog invokes it.
            ConfirmPopupPage confirmDialog = new ConfirmPopupPage("Are you sure to reset the settings?", () =>
               SetDefault()
            );
            await PopupNavigation.Instance.PushAsync(confirmDialog, true);
            this.IsEnabled = true;
        }

        /// <summary>
        /// Resets the stored settings: four powers to 15, stock count power to 30, an empty prefix
        /// list and a scanning limit of 1000.
        /// </summary>
        private void SetDefault()
        {
            GlobalSettings.ScanSound = false;
            // The view model is reset too, because OnDisappearing copies viewModel.ScanSound back
            // into GlobalSettings and would otherwise undo this reset.
            viewModel.ScanSound = false;
            GlobalSettings.ReceivingPower = 15;
            GlobalSettings.PutawayPower = 15;
            GlobalSettings.PickingPower = 15;
            GlobalSettings.IssuancePower = 15;
            GlobalSettings.StockCountPower = 30;
            GlobalSettings.PrefixesSerialized = string.Empty;
            GlobalSettings.ScanningLimit = 1000;
        }

        /// <summary>
        /// Closes the top popup if one is open, and otherwise leaves the page. Returning true stops
        /// the platform from handling the back press itself.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                Navigation.PopAsync(false);
            }


            return true;
        }
        protected override void OnDisappearing()
        {
            // Toggle changes to ScanSound and AutoQuery are stored only here, when the page goes
            // away.
            GlobalSettings.ScanSound = viewModel.ScanSound;
            GlobalSettings.AutoQuery = viewModel.AutoQuery;
            base.OnDisappearing();
        }
    }
}
