// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init installs headless platform services on the main-thread loop, and the activity hosts the app without drawing it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using StandIn.Host;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
        {
            if (IsInitialized)
                return;
            Device.PlatformServices = new HeadlessPlatformServices();
            Device.Info = new HeadlessDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, HeadlessSystemResources>();
            PageDialogs.Subscribe();
            IsInitialized = true;
        }
    }

    internal class HeadlessDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// The screen size is fixed here at 720 by 1280 pixels, 360 by 640 scaled, with a factor of
        /// 2; on Android these come from the device's display metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(720, 1280);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 2;
    }

    internal class HeadlessSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    public class HeadlessTicker : Ticker
    {
        private Timer _timer;

        /// <summary>True while an animation runs.</summary>
        public static bool Running { get; private set; }

        protected override void EnableTimer()
        {
            Running = true;
            _timer = new Timer(_ => MainLoop.Current.Post(() => SendSignals()), null, 0, 16);
        }

        protected override void DisableTimer()
        {
            Running = false;
            _timer?.Dispose();
            _timer = null;
        }
    }

    internal class HeadlessPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !MainLoop.Current.IsMainThread;

        /// <summary>
        /// Always Light in this stub; on Android the theme follows the device's night mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => MainLoop.Current.Post(action);

        public Ticker CreateTicker() => new HeadlessTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) =>
            string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default in this stub, while the Android services resolve the
        /// platform's named colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new System.Net.Http.HttpClient())
                return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }

        /// <summary>
        /// Throws in this stub, where Android returns the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => Android.Content.Context.Started.Add(new Android.Content.Intent("android.intent.action.VIEW").SetDataAndType(new Android.Net.Uri(uri.ToString()), null));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => MainLoop.Current.Post(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }

        public void QuitApplication()
        {
        }

        /// <summary>
        /// No native view is measured in this stub; the size is the constraints capped at 100 by
        /// 20, so unbounded constraints give 100 by 20 and a 50-wide constraint gives 50 by 20.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 20)));
    }

    /// <summary>Turns a page's alerts, action sheets and prompts into open dialogs.</summary>
    internal static class PageDialogs
    {
        private static readonly object Subscriber = new object();

        public static void Subscribe()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, args) =>
                Dialogs.Show(new OpenDialog(args.Title, args.Message, new[] { args.Accept, args.Cancel }, answer =>
                {
                    args.SetResult(answer == args.Accept);
                    return true;
                })));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (page, args) =>
                Dialogs.Show(new OpenDialog(args.Title, null, (args.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { args.Destruction, args.Cancel }), answer =>
                {
                    args.SetResult(answer);
                    return true;
                })));
            MessagingCenter.Subscribe<Page, PromptArguments>(Subscriber, Page.PromptSignalName, (page, args) =>
                Dialogs.Show(new OpenDialog(args.Title, args.Message, new[] { args.Accept, args.Cancel }, answer =>
                {
                    args.SetResult(answer == args.Cancel ? null : answer);
                    return true;
                }) { TakesText = true }));
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Derives from the plain Activity in this stub, unlike the library's class, which derives from
    /// AppCompatActivity.
    /// </summary>
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        public Application App { get; private set; }

        protected void LoadApplication(Application application)
        {
            App = application;
            Invoke(application, "SendStart");
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (App != null)
                Invoke(App, "SendResume");
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (App != null)
                Invoke(App, "SendSleep");
        }

        /// <summary>Back goes to the app's page first; when no page takes it, the activity closes.</summary>
        public override void OnBackPressed()
        {
            if (App?.MainPage == null || !App.MainPage.SendBackButtonPressed())
                Finish();
        }

        internal static void Invoke(object target, string method) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, Type.EmptyTypes, null)?.Invoke(target, null);
    }
}
