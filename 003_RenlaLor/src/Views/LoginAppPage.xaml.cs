/*
 * Signs the user in and leads to the next page or to an app update. The constructor refills the
 * saved username and, if auto-login is on, the decrypted password. The login handler checks the
 * inputs and the network, then calls SyncService.Login on a background thread while a loading
 * overlay shows. If the version the server reports matches this app's, it saves the credentials
 * and auth header and swaps the main page. Otherwise it offers an in-app download or an info
 * popup. The settings popup changes the server host and port, and the auth client is rebuilt after
 * that popup closes.
 */
using Acr.UserDialogs;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using RenlaLor.AppUpdater;
using RenlaLor.CustomRenderer;
using RenlaLor.Data;
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XLabs.Ioc;
using XLabs.Platform.Device;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginAppPage : ContentPage
    {
        /// <summary>
        /// The view model set as the page's binding context in the constructor.
        /// </summary>
        private ViewModels.LoginAppViewModel viewModel;

        /// <summary>
        /// Set once in the constructor to the shared UserDialogs instance and used for the loading
        /// overlays during login and update.
        /// </summary>
        protected IUserDialogs Dialogs { get; }

        public LoginAppPage ()
        {
            
            // Must run before any named control such as usernameEntry is touched, because those
            // fields are filled by the XAML load.
            InitializeComponent ();
            this.BindingContext = viewModel = new ViewModels.LoginAppViewModel();
            usernameEntry.Text = GlobalSettings.Username;
            try
            {
                // The stored password is refilled only when auto-login was on. It is held in the
                // form made by PreEncrypt on a successful login and reversed by PreDecrypt here.
                // If decryption throws, the empty catch leaves the field blank and the user has to
                // type the password.
                if (GlobalSettings.AutoLogin)
                {
                    passwordEntry.Text = Crypto.PreDecrypt(GlobalSettings.Password, true);
                }
            }
            catch
            {

            }

            // The checkbox shows the stored flag, and the next successful login writes it back
            // from the checkbox.
            autoLogin.IsChecked = GlobalSettings.AutoLogin;
             Dialogs = UserDialogs.Instance;
            lblVersionNumber.Text = "ANTZ Mobile v" + DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber() + " © " + DateTime.Now.Year + "\nPowered by Contoso Systems";
        }

        /// <summary>
        /// The login page the side menu's logout opens.
        /// </summary>
        public LoginAppPage(Application app) : this()
        {
        }

        /// <summary>
        /// Disables the page so repeated taps can't start overlapping logins. It is enabled again
        /// at the end, or just before the early return after the in-app update.
        /// </summary>
        async void OnLoginButtonClicked(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            try
            {
                LoginMessage msgResponse = new LoginMessage();
                JsonDataClass.JsonAuthResponse resp = new JsonDataClass.JsonAuthResponse();
                // Captures the entry text and device details at the moment of the click. ClientVer
                // is the same version string that is later compared with the server's ApkVersion.
                JsonDataClass.JsonAuth newAuth = new JsonDataClass.JsonAuth()
                {
                    Username = usernameEntry.Text,
                    Password = passwordEntry.Text,
                    DeviceId = Plugin.DeviceInfo.CrossDeviceInfo.Current.Id,
                    DeviceManufacturer = Plugin.DeviceInfo.CrossDeviceInfo.Current.Manufacturer,
                    DeviceModel = Plugin.DeviceInfo.CrossDeviceInfo.Current.Model,
                    DeviceName = Plugin.DeviceInfo.CrossDeviceInfo.Current.DeviceName,
                    DeviceVer = Plugin.DeviceInfo.CrossDeviceInfo.Current.Version,
                    DeviceType = Plugin.DeviceInfo.CrossDeviceInfo.Current.Platform.ToString(),
                    ClientVer = DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber()
                };

                // Continues only when host, username and password are all non-empty. Otherwise the
                // else-if chain reports just the first gap, in that order: with both host and
                // username empty, only the host error is shown.
                if (!string.IsNullOrEmpty(usernameEntry.Text) && !string.IsNullOrEmpty(passwordEntry.Text) && !string.IsNullOrEmpty(GlobalSettings.ServerHost))
                {
                    if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                    {
                        // The overlay is disposed when the using block exits, even if Login
                        // throws, so it is gone before any result popup appears.
                        using (Dialogs.Loading("Logging in...", default(Action), null, true))
                        {
                            // Login runs on the thread pool so the UI thread can draw the overlay.
                            // resp is read only after the await has finished.
                            await Task.Run(async () =>
                            {
                                resp = await SyncService.Login(newAuth);
                            });
                        }
                        if (resp.Success)
                        {


                            // Plain string equality, so "1.2" and "1.2.0" count as a mismatch and
                            // the login stops here. A null ApkVersion throws, and the outer catch
                            // turns that into the generic alert.
                            if (resp.AuthHeader.ApkVersion.Equals(DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber()))
                            {
                                // Credentials and the auth header are kept only after a successful
                                // login with a matching version. The password is encrypted so the
                                // constructor can decrypt it again.
                                GlobalSettings.Username = usernameEntry.Text;
                                GlobalSettings.Password = Crypto.PreEncrypt(passwordEntry.Text, true);
                                GlobalVariables.LoginAuth = resp.AuthHeader;

                                if (autoLogin.IsChecked)
                                {
                                    GlobalSettings.AutoLogin = true;
                                }
                                else
                                {
                                    GlobalSettings.AutoLogin = false;
                                }

                                // Replacing MainPage rather than pushing takes the login page out
                                // of the back stack.
                                Application.Current.MainPage = new NavigationPage(new LocationCodePage());
                            }
                            else
                            {
                                // ApkUpdate chooses between the in-app download and a message to
                                // install by hand.
                                if (resp.AuthHeader.ApkUpdate)
                                {
                                    ConfirmPopupPage popupView = new ConfirmPopupPage($"New version available (v{resp.AuthHeader.ApkVersion}), get the latest update now");
                                    await PopupNavigation.Instance.PushAsync(popupView, true);

                                    // PagePopupTask gives the user's answer. If they decline, the
                                    // code falls through to the shared re-enable and stays on this
                                    // page without saving the credentials.
                                    if (await popupView.PagePopupTask)
                                    {
                                        try
                                        {
                                            AppUpdateHelper updater = new AppUpdateHelper();
                                            DownloadManager downloadManager = new DownloadManager();
                                            // The local file path is derived from the link.
                                            // DownloadFile starts the download, and the result is
                                            // seen only through the manager's Completed and Failed
                                            // flags.
                                            var downloadPath = updater.GetLocalDownloadPathFromUrl(resp.AuthHeader.ApkLink);
                                            downloadManager.DownloadFile(downloadPath, resp.AuthHeader.ApkLink);
                                            using (Dialogs.Loading("Updating...", default(Action), null, true))
                                            {

                                                await Task.Run(() =>
                                                {
                                                    // Polls every 50 ms on the thread pool with no
                                                    // timeout, so the overlay stays until one of the two
                                                    // flags is set.
                                                    while (!downloadManager.CompletedDownload && !downloadManager.FailedDownload)
                                                    {
                                                        System.Threading.Thread.Sleep(50);
                                                    }
                                                });

                                            }
                                            if (downloadManager.FailedDownload)
                                            {
                                                ErrorPopupPage popupViewError = new ErrorPopupPage(downloadManager.FailMessage,true);
                                                await PopupNavigation.Instance.PushAsync(popupViewError, true);
                                            }
                                            else
                                            {
                                                // On success the downloaded file at the same path is
                                                // handed to the installer step.
                                                updater.OpenApk(downloadPath);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            ErrorPopupPage popupViewError = new ErrorPopupPage(ex.Message, true);
                                            await PopupNavigation.Instance.PushAsync(popupViewError, true);
                                        }
                                        this.IsEnabled = true;
                                        // The return skips the shared re-enable at the end of the
                                        // method, which is why the page is enabled just above.
                                        return;
                                    }
                                }
                                else
                                {
                                    // Only informs the user: the credentials are not saved and the
                                    // page stays on login.
                                    InfoPopupPage popupView = new InfoPopupPage("New version is available. Please download from portal and install");
                                    await PopupNavigation.Instance.PushAsync(popupView, true);
                                }
                            }

                            
                        }
                        else
                        {
                            // Shows the failure text the server sent back in the response.
                            ErrorPopupPage popupView = new ErrorPopupPage(resp.Message, true);
                            await PopupNavigation.Instance.PushAsync(popupView, true);
                        }
                    }
                    else
                    {
                        // The message text comes from the application resources under a key, so it
                        // follows the selected language.
                        Application.Current.Resources.TryGetValue("NetworkErrorText", out object language);
                        ErrorPopupPage popupView = new ErrorPopupPage(language.ToString(), true);
                        await PopupNavigation.Instance.PushAsync(popupView, true);
                    }
                }
                else if (string.IsNullOrEmpty(GlobalSettings.ServerHost))
                {
                    Application.Current.Resources.TryGetValue("IpEmptyErrorText", out object language);
                    ErrorPopupPage popupView = new ErrorPopupPage(language.ToString(), true);
                    await PopupNavigation.Instance.PushAsync(popupView, true);
                }
                else if (string.IsNullOrEmpty(usernameEntry.Text))
                {
                    Application.Current.Resources.TryGetValue("UsernameEmptyErrorText", out object language);
                    ErrorPopupPage popupView = new ErrorPopupPage(language.ToString(), true);
                    await PopupNavigation.Instance.PushAsync(popupView, true);
                }
                else if (string.IsNullOrEmpty(passwordEntry.Text))
                {
                    Application.Current.Resources.TryGetValue("PasswordEmptyErrorText", out object language);
                    ErrorPopupPage popupView = new ErrorPopupPage(language.ToString(), true);
                    await PopupNavigation.Instance.PushAsync(popupView, true);
                }
            }
            catch (Exception ex)
            {
                // Any exception in the flow, including one from the network call, ends here as a
                // plain alert, and then the page is enabled again.
                await DisplayAlert("Error", ex.Message, "OK");
            }
            this.IsEnabled = true;
        }

        /// <summary>
        /// The DidClose handler is attached before the push so it catches the values the user
        /// enters. A port that doesn't parse is stored as 0: "8080" becomes 8080 and "abc" becomes
        /// 0.
        /// </summary>
        async void SettingsTapped(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            Application.Current.Resources.TryGetValue("InstanceSelectText", out object language);
            ServerSettingPopupPage popupView = new ServerSettingPopupPage(language.ToString(), "IP", GlobalSettings.ProductionURL, Keyboard.Default, "Port", GlobalSettings.TestURL, Keyboard.Default, false);
            popupView.DidClose += delegate (string serverIp, string serverPort)
            {
                GlobalSettings.ServerHost = serverIp;
                GlobalSettings.ServerPort = Int32.TryParse(serverPort, out var port) ? port : 0;
            };
            await PopupNavigation.Instance.PushAsync(popupView, true);
            // The page is enabled once the popup is shown. SyncService.BuildAuthClient waits for
            // PopupClosedTask so the client is built from the host and port saved on close.
            this.IsEnabled = true;
            await popupView.PopupClosedTask;
            SyncService.BuildAuthClient();
        }

        async void LanguageTapped(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            LanguageSelectionPopupPage popupView = new LanguageSelectionPopupPage();
            // Nothing from this popup is awaited, so the page is enabled again straight after the
            // push.
            await PopupNavigation.Instance.PushAsync(popupView, true);
            this.IsEnabled = true;
        }

        async void ViewPasswordTapped(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            // Flips the masking first, then picks the icon from the new state: Show.png while the
            // text is visible, Hide.png while it is masked.
            passwordEntry.IsPassword = !passwordEntry.IsPassword;
            passwordView.Source = !passwordEntry.IsPassword ? ImageSource.FromFile("Show.png") : ImageSource.FromFile("Hide.png");
            this.IsEnabled = true;
        }

        protected override bool OnBackButtonPressed()
        {
            // Closes the top popup if one is open; the PopAsync call is not awaited.
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                PopupNavigation.Instance.PopAsync();
            }

            // Returning true handles the press, so the hardware back button never leaves the login
            // page.
            return true;
        }
    }
}
