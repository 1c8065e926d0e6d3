/*
 * Hosts the Android app and sets it up before the shared Xamarin.Forms app loads. OnCreate fixes
 * font and display density, sets the theme, initialises plugins and the geolocation container,
 * records the device type in GlobalVariables, waits for runtime permissions, then builds the App,
 * registers the scanner and the crash logging hooks, and loads the app. Hardware scan keys are
 * sent to shared code through MessagingCenter. The back button and permission results are passed
 * to their managers. An APK can also be downloaded and its install screen opened.
 */
using Acr.UserDialogs;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Content;
using Android.Views;
using RenlaLor.Droid.Receiver;
using RenlaLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using RenlaLor.Data;
using Serilog;
using System;
using System.IO;
using System.Net;
using ZXing.Mobile;
using FreshMvvm;
using Plugin.Settings;
using Plugin.Permissions;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using System.Collections.Generic;

using CHD.HWBackButtonManager;
using RenlaLor.Views;

using Plugin.CurrentActivity;
using Plugin.Toasts;
using RenlaLor.AppUpdater;
using FFImageLoading.Forms.Platform;
using Android.Util;
using Android.Net;


using XLabs.Ioc;

using XLabs.Platform.Device;
using XLabs.Platform.Services.Geolocation;
using System.ComponentModel;
using Android.Content.PM;

using AndroidX.Core.Content;
using Permission = Plugin.Permissions.Abstractions.Permission;

namespace RenlaLor.Droid
{
    [Activity(Label = "ANTZ Mobile", MainLauncher = true, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.UiMode | ConfigChanges.Orientation | ConfigChanges.ScreenSize, Icon = "@drawable/logoBririmex", LaunchMode = LaunchMode.SingleTop, Theme = "@style/splashscreen")]
    public class MainActivity : FormsAppCompatActivity, IKeyboardListener
    {
        public static string IntentAction = "barcodescanner.RECVR";
        private IScanner _scanner;
        IntentFilter filter;
        CipherDataReceiver myDataReceiver;
        ApkDataReceiver apkDataReceiver;

        /// <summary>
        /// Fixes font scale at 0.85 and derives density from it. With a stable density of 480 dpi,
        /// Density becomes 0.85 × 480 / 160 = 2.55, and ScaledDensity matches it so text and layout
        /// shrink together.
        /// </summary>
        void InitFontScale()
        {
            
            var config = Resources.Configuration;
            config.FontScale = 0.85f;


            var dm = new Android.Util.DisplayMetrics();
            WindowManager.DefaultDisplay.GetMetrics(dm);
            dm.Density = config.FontScale * ( Android.Util.DisplayMetrics.DensityDeviceStable / 160f );
            dm.ScaledDensity = dm.Density;
            config.DensityDpi = DisplayMetrics.DensityDeviceStable;
            dm.DensityDpi = (DisplayMetricsDensity) DisplayMetrics.DensityDeviceStable;


            //  Note that this only returns a new context object with the correct configuration.
            //  It does NOT configure the current baseContext.
            BaseContext.ApplicationContext.CreateConfigurationContext(config);
            // Then set the current base context
            BaseContext.Resources.DisplayMetrics.SetTo(dm);
        }

        protected override async void OnCreate(Bundle bundle)
        {
            // Runs before base.OnCreate so the first layout already uses the adjusted density.
            InitFontScale();

            Window.RequestFeature(WindowFeatures.ActionBar);
            SetTheme(Resource.Style.DefaultStyle);


            // Must be set before base.OnCreate, which reads the tab layout resource.
            FormsAppCompatActivity.TabLayoutResource = Resource.Layout.talvovexTabLayout;

            base.OnCreate(bundle);

            Window.AddFlags(WindowManagerFlags.Fullscreen);
            Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);


            // Registers this activity with the plugins that look up the current activity, so it
            // must come before the plugin calls that follow.
            CrossCurrentActivity.Current.Init(this, bundle);

            DependencyService.Register<ToastNotification>();
            ToastNotification.Init(this);
            //Geolocation
            SimpleContainer container = new SimpleContainer();
            // The XLabs resolver is reset and replaced, so only these two registrations are
            // resolvable through it.
            container.Register<IGeolocator, Geolocator>();
            container.Register<IDevice>(t => AndroidDevice.CurrentDevice);
            Resolver.ResetResolver();
            Resolver.SetResolver(container.GetResolver());


            CachedImageRenderer.Init(true);
            UserDialogs.Init(this);

            GoogleServices.Init(this);
            GlobalVariables.IsGoogle = GoogleServices.IsGoogleServicesAvailable();
            GlobalVariables.Manufacturer = Plugin.DeviceInfo.CrossDeviceInfo.Current.Manufacturer;
            var deviceModel = Plugin.DeviceInfo.CrossDeviceInfo.Current.Model;
            // Checks run in order: the exact model C72 wins first, then any device from that
            // manufacturer, then model TC20; every other device gets Default.
            GlobalVariables.DeviceModel = deviceModel == "C72" ? Models.DeviceModel.ChainwayC72
                : GlobalVariables.Manufacturer == "Chainway" ? Models.DeviceModel.Chainway
                : deviceModel == "TC20" ? Models.DeviceModel.ZebraTC20
                : Models.DeviceModel.Default;

            Rg.Plugins.Popup.Popup.Init(this);
            MobileBarcodeScanner.Initialize(Application);


            // OnCreate is async void, so Android regards the activity as created at this first
            // await. Forms.Init, App creation and LoadApplication run only after the permission
            // dialogs finish.
            await GetPermissions();


            Xamarin.Forms.Forms.Init(this, bundle);
            ZXing.Net.Mobile.Forms.Android.Platform.Init();

            await Plugin.Media.CrossMedia.Current.Initialize();

            // Update downloads are kept in the app's own external files folder.
            AppUpdateHelper.ApkPath = this.GetExternalFilesDir(null).AbsolutePath;


            // The signature callback is handed to the shared App so it can save a stream to
            // storage on the device.
            App app = new App(OnSaveSignature);
            _scanner = new Scanner_Android();
            FreshMvvm.FreshIOC.Container.Register<IScanner>(_scanner);


                AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;


                TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;

            var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            var errorFilePath = Path.Combine(path, "log.txt");
            // The file logger replaces Log.Logger only here, after the App has been constructed.
            // Anything logged earlier goes to whatever logger was set before.
            Log.Logger = new LoggerConfiguration().WriteTo.File(errorFilePath).CreateLogger();

            LoadApplication(app);
        }

        private static void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
        {
            LogUnhandledException(new Exception("TaskSchedulerOnUnobservedTaskException", unobservedTaskExceptionEventArgs.Exception));
        }

        private static void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            // ExceptionObject may not be an Exception. In that case the inner exception is null
            // and only the fixed message is logged.
            LogUnhandledException(new Exception("CurrentDomainOnUnhandledException", unhandledExceptionEventArgs.ExceptionObject as Exception));
        }

        /// <summary>
        /// All exceptions from logging are swallowed, so a broken logger cannot throw again from
        /// inside an unhandled exception handler.
        /// </summary>
        internal static void LogUnhandledException(Exception exception)
        {
            try
            {
                Serilog.Log.Error(exception.Message);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Compiled only in DEBUG builds. It shows the text of Fatal.log in a dialog, and Clear
        /// deletes the file.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void DisplayCrashReport()
        {
            var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            var errorFilePath = Path.Combine(path, "Fatal.log");

            if (!File.Exists(errorFilePath))
            {
                return;
            }

            var errorText = File.ReadAllText(errorFilePath);
            new AlertDialog.Builder(this)
                .SetPositiveButton("Clear", (sender, args) =>
                {
                    File.Delete(errorFilePath);
                })
                .SetNegativeButton("Close", (sender, args) =>
                {
                    // User pressed no 
                })
                .SetMessage(errorText)
                .SetTitle("Crash Report")
                .Show();
        }

        public override void OnBackPressed()
        {
            // The base back action, which may close the activity, runs only when the manager
            // returns true. A false return means some registered page handled or blocked the
            // press.
            if (HWBackButtonManager.Instance.NotifyHWBackButtonPressed())
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Writes the stream to the fixed name signature.png in the public Pictures folder. The
        /// filename argument does not change the target, and the method reports true once copying
        /// completes.
        /// </summary>
        private async Task<bool> OnSaveSignature(Stream bitmap, string filename)
        {
            var path = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).AbsolutePath;
            var fileName = Path.Combine(path, "signature.png");
            using (var dest = File.OpenWrite(fileName))
            {
                    await bitmap.CopyToAsync(dest);
            }
            return true;
        }

#region Keyboard Events
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Turns the key code into its integer value so it can be compared with the scanner key
            // numbers in ScanKeys.
            var key = (ScanKeys)e.KeyCode.GetHashCode();

            if (key == ScanKeys.Softkeyleft || key == ScanKeys.X || key == ScanKeys.W)
            {
                // Shared code hears "TRUE" while a scan key is held and "FALSE" on release. The
                // key still goes on to base handling either way.
                MessagingCenter.Send<IKeyboardListener, string>(this, "KeyboardListener", "TRUE");
            }
            return base.OnKeyDown(keyCode, e);
        }

        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            var key = (ScanKeys)e.KeyCode.GetHashCode();

            if (key == ScanKeys.Softkeyleft || key == ScanKeys.X || key == ScanKeys.W)
            {
                MessagingCenter.Send<IKeyboardListener, string>(this, "KeyboardListener", "FALSE");
            }
            return base.OnKeyUp(keyCode, e);
        }

#endregion
        protected override void OnResume()
        {
       
            base.OnResume();
         
        }

        protected override void OnPause()
        {
           
          
            base.OnPause();
            
        }
        #region AppUpdate
        /// <summary>
        /// Downloads the URI to a fixed path, download/FileName.apk, on external storage. On
        /// success it opens the system installer for that file.
        /// </summary>
        public void DownloadFile(Context context, string m_uri, string m_filePath)
        {
            var webClient = new WebClient();
            webClient.DownloadFileCompleted += (s, e) =>
            {
                // Downloads that fail or are cancelled end silently, with no installer shown.
                if (e.Error != null || e.Cancelled)
                    return;
                var p = Android.OS.Environment.ExternalStorageDirectory + "/download/";


                long milliseconds;
                DateTime dt = System.DateTime.Now;
                DateTime date1 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                milliseconds = (long)(dt - date1).TotalMilliseconds; // dt.Ticks;

                milliseconds = System.DateTime.Now.Ticks;

                Java.IO.File imagePath = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory + "/download/" + "FileName.apk");

                // A content URI from the FileProvider is used because apps cannot share a plain
                // file path with the installer. The authority must match the provider declared in
                // the manifest.
                var uri = FileProvider.GetUriForFile(context, "com.garbevio.ANTZRetails.fileprovider", imagePath);
                // The read grant lets the installer open the content URI.
                Intent promptInstall = new Intent(Intent.ActionInstallPackage).SetDataAndType(uri, "application/vnd.android.package-archive").AddFlags(ActivityFlags.GrantReadUriPermission);
                StartActivity(promptInstall);



            };



            System.Uri _uri = new System.Uri(m_uri);
            webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressCallback);
            try
            {
                // DownloadFileAsync returns at once. Only errors thrown while starting the
                // download reach this catch, and they are swallowed.
                webClient.DownloadFileAsync(_uri, Android.OS.Environment.ExternalStorageDirectory + "/download/" + "FileName.apk");
            }
            catch (Exception ex)
            {
               
            }
        }

        private async Task<bool> CheckStatus()
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Storage);

            if (status != PermissionStatus.Granted)
            {
                // Waits at most one second for the storage request, then returns true whatever the
                // outcome.
                CrossPermissions.Current.RequestPermissionsAsync(new[] { Plugin.Permissions.Abstractions.Permission.Storage }).Wait(1000);

            }


            return true;
        }

        /// <summary>
        /// Collects the permissions that are not yet granted, asks for them in one request, and
        /// returns false at the first one denied.
        /// </summary>
        public async static Task<bool> GetPermissions()
        {
            var permissionsGranted = true;

            var permissionList = new List<Permission>
            {
                Permission.Storage,
                Permission.Camera,
                Permission.Location
            };

            var permissionsNeededList = new List<Permission>();

            // If a status check throws, the permissions checked so far are still requested and the
            // rest are skipped.
            try
            {
                foreach (var permission in permissionList)
                {
                    var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);

                    if (status != PermissionStatus.Granted)
                    {
                        permissionsNeededList.Add(permission);
                    }
                }
            }
            catch (Exception ex)
            {
               
            }

            var results = await CrossPermissions.Current.RequestPermissionsAsync(permissionsNeededList.ToArray());

            try
            {
                foreach (var permission in permissionsNeededList)
                {
                    var result = PermissionStatus.Unknown;

                    // A permission missing from the results is treated as Unknown, and Unknown
                    // counts as granted. With an empty list the loop never runs and the result
                    // stays true.
                    if (results.ContainsKey(permission))
                    {
                        result = results[permission];
                    }

                    if (result == PermissionStatus.Granted || result == PermissionStatus.Unknown)
                    {
                        permissionsGranted = true;
                    }
                    else
                    {
                        permissionsGranted = false;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                
            }

            return permissionsGranted;
        }

      

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            // Passes the result to the permissions plugin so that its pending
            // RequestPermissionsAsync task can complete. Without this, the await in OnCreate would
            // never resume.
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        private static void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
        {
        }
        #endregion
    }
}
