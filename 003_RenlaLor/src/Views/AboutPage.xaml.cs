/*
 * The app's main screen: it builds the menu, lets the user type or scan a tag number and query it
 * through the view model, and offers settings, SKU photo upload and sign-out. Each time the page
 * appears it resets the operation mode, rebuilds the menu, pings the server host to switch off
 * automatic querying if the link is slow or failing, and arms a one-shot 1.5 second timer that
 * compares the server's version string with the installed one. A mismatch shows an error popup
 * that can send the user back to the login page with the token cleared.
 */
using Acr.UserDialogs;
using JsonDataClass.HHT;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Services;
using RenlaLor.Data;
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.ViewModels;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Timers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        /// <summary>
        /// Also the binding context; every handler reads and writes page state through this one
        /// instance.
        /// </summary>
        AboutViewModel _viewModel;
        
        protected IUserDialogs _Dialogs { get; }

        /// <summary>
        /// Replaced with a new timer on each appearance and stopped when the page disappears.
        /// </summary>
        Timer checkVersionTimer;
        /// <summary>
        /// The home screen as the side menu's detail page, with no page to go back to.
        /// </summary>
        public AboutPage() : this(string.Empty)
        {
        }

        public AboutPage(string fromPage)
        {
            InitializeComponent();

            _Dialogs = UserDialogs.Instance;

            // The view model is handed the page's root view, so the XAML content must already
            // exist, hence after InitializeComponent.
            BindingContext = _viewModel = new AboutViewModel(Content);

            _viewModel.FromPage = fromPage;
        }

        private void CheckConnectivity()
        {
            // Runs only while AutoQuery is still on; once any check turns it off, later
            // appearances skip the ping.
            if (CrossConnectivity.Current.IsConnected && GlobalSettings.AutoQuery)
            {
                Ping ping = new Ping();
                try
                {
                    if (GlobalSettings.ServerHost.Split(":", StringSplitOptions.RemoveEmptyEntries).Length >= 1)
                    {
                        string host = GlobalSettings.ServerHost.Split("//", StringSplitOptions.RemoveEmptyEntries)[1];
                        host = host.Split(":", StringSplitOptions.RemoveEmptyEntries)[0];
                        // Blocks up to 350 ms; a success slower than 100 ms round trip still
                        // disables automatic querying.
                        PingReply reply = ping.Send(host, 350);

                        if (reply.Status == IPStatus.Success)
                        {
                            if (reply.RoundtripTime > 100)
                                GlobalSettings.AutoQuery = false;
                        }
                        else
                            GlobalSettings.AutoQuery = false;
                    }
                }
                catch (Exception)
                {
                    GlobalSettings.AutoQuery = false;
                }
                finally
                {
                    ping?.Dispose();
                }
            }
        }

        /// <summary>
        /// System.Timers raises Elapsed on a thread-pool thread, so any UI work in CheckVersion
        /// must be marshalled to the main thread.
        /// </summary>
        private void CheckVersionTimerEvent(object sender, ElapsedEventArgs e)
        {
            CheckVersion();
        }

        private void CheckVersion()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                JsonResponse response = Services.SyncService.CheckApkVersion(1);

                if (response.Success)
                {
                    // An empty message is ignored; otherwise any string differing from the
                    // installed version number counts as a mismatch.
                    if (!string.IsNullOrEmpty(response.Message) && !response.Message.Equals(DependencyService.Get<Services.IAppVersionAndBuild>().GetVersionNumber()))
                    {
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            Application.Current.Resources.TryGetValue("UnauthorizeErrorText", out object errorMsg);
                            ErrorPopupPage popupView = new ErrorPopupPage(errorMsg.ToString(), true);
                            await PopupNavigation.Instance.PushAsync(popupView);

                            // Login is forced only when the popup's task completes with true.
                            if (await popupView.PagePopupTask)
                            {
                                GlobalSettings.HasToken = false;
                                Application.Current.MainPage = new LoginAppPage();
                            }
                        });
                    }
                }
            }
        }

        private async void BackTapped(object sender, EventArgs e)
        {
            // Disabling the page stops repeated taps from starting a second navigation while this
            // one is in progress.
            IsEnabled = false;
            await Navigation.PopAsync(false);
            IsEnabled = true;
        }

        private async void SettingsTapped(object sender, EventArgs args)
        {
            IsEnabled = false;
            Frame button = sender as Frame;

            // Press feedback: shrink to 90% and back, 100 ms each way, before navigating.
            await button.ScaleTo(0.9, 100);
            await button.ScaleTo(1, 100);

            Application.Current.Resources.TryGetValue("MainText", out object tileName);
            await Navigation.PushAsync(new SettingsPage("Main", tileName.ToString()), false);

            IsEnabled = true;
        }

        private async void SignOutTapped(object sender, EventArgs args)
        {
            IsEnabled = false;
            Frame button = sender as Frame;

            await button.ScaleTo(0.9, 100);
            await button.ScaleTo(1, 100);

            // SignOut is only passed as a callback; the page is re-enabled once the popup is
            // shown, not after the user answers.
            var popupView = new ConfirmPopupPage(Application.Current.Resources["LogoutMessage"] as string, SignOut);
            await PopupNavigation.Instance.PushAsync(popupView);
            IsEnabled = true;
        }

        private async void QrClicked(object sender, EventArgs e)
        {
            IsEnabled = false;

            // Started before the scanner opens, so results arriving within its first 1000 ms are
            // ignored.
            var sw = Stopwatch.StartNew();

            var scanPage = new ZXingScannerPage()
            {
                Style = Application.Current.Resources["PageStyle"] as Style
            };

            await Navigation.PushAsync(scanPage, false);
            scanPage.OnScanResult += (result) =>
            {
                if (sw.Elapsed.TotalMilliseconds > 1000)
                {
                    // Stopping the scan keeps further results from pushing more pops onto the main
                    // thread.
                    scanPage.IsScanning = false;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Navigation.PopAsync(false);
                        // The scanned text is stored on the view model before the query runs.
                        _viewModel.EpcNo = result.Text;

                        Search();
                    });
                }
            };

            // Re-enabled right after the scanner page is pushed; the result handler works on its
            // own afterwards.
            IsEnabled = true;
        }

        public void SearchClicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            Search();
            // Search is async void, so this runs as soon as the query reaches its first await, not
            // when it finishes.
            IsEnabled = true;
        }

        public async void UploadClicked(object sender, EventArgs e)
        {
            IsEnabled = false;

            var popupView = new ConfirmPopupPage("Would you like to update SKU image?", _viewModel.TakePhoto);
            await PopupNavigation.Instance.PushAsync(popupView);

            IsEnabled = true;
        }

        private async void Search()
        {
            await _viewModel.QueryTagAsync();
        }

        private void SignOut()
        {
            // Same reset as the version-mismatch path: clear the token and make the login page the
            // root.
            GlobalSettings.HasToken = false;
            Application.Current.MainPage = new LoginAppPage();
        }

        protected override void OnAppearing()
        {
            GlobalVariables.OpMode = OperationMode.Default;

            _viewModel.GenerateMenu();
            CheckConnectivity();

            checkVersionTimer = new Timer(1500);
            checkVersionTimer.Elapsed += CheckVersionTimerEvent;
            // Fires once, 1500 ms after the page appears.
            checkVersionTimer.AutoReset = false;
            checkVersionTimer.Start();

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Cancels the version check if the page leaves before the timer fires.
            checkVersionTimer.Stop();
            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // Check and make sure the popup stack is not empty
            // If it's not, then pop off the top element in the popup stack
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                // Not awaited; returning true below keeps the system from handling the back press
                // too.
                PopupNavigation.Instance.PopAsync(true);
            }

            // If it is, then do the regular back button event -> pop to last page
            else
            {
                Navigation.PopAsync(false);
            }

            // Tell the handler that we've overriden the event
            return true;
        }
    }
}
