// Stand-in for Android's activity manager: starts the launcher activity on the main thread and tells pages when they appear and disappear, as the renderers do.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace StandIn.Host
{
    public static class AndroidHost
    {
        private static Page _visible;

        public static Activity Activity { get; private set; }

        /// <summary>Whatever went wrong on the main thread in work nobody awaited, newest last.</summary>
        public static readonly System.Collections.Generic.List<Exception> Crashes = new System.Collections.Generic.List<Exception>();

        /// <summary>Creates the assembly's MainLauncher activity, then runs OnCreate and OnResume as Android does.</summary>
        public static Activity Start(Assembly app)
        {
            // Android gives every app a private files folder; here it is the personal folder.
            System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify));
            var type = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            if (Activity == null)
            {
                MainLoop.Current.Idle += Follow;
                MainLoop.Current.Crashed += ex => { lock (Crashes) Crashes.Add(ex); };
            }
            MainLoop.Current.Invoke(() =>
            {
                // A new start finds the screen as a fresh boot leaves it.
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(false).Wait();
                Com.Zebra.Rfid.Api3.RFIDReader.Active?.Disconnect();
                foreach (var dialog in Dialogs.Open)
                    Dialogs.Close(dialog);
                // The page of the old run leaves the screen, and lets go of the reader.
                if (_visible != null)
                    Send(_visible, "SendDisappearing");
                _visible = null;
                Activity = (Activity)Activator.CreateInstance(type);
                Activity.PerformCreate(new Android.OS.Bundle());
            }).Wait();
            MainLoop.Current.WaitIdle();
            MainLoop.Current.Invoke(() => Activity.PerformResume()).Wait();
            MainLoop.Current.WaitIdle();
            return Activity;
        }

        /// <summary>The page in front: the top of the navigation stack of the app's main page.</summary>
        public static Page VisiblePage()
        {
            var page = Xamarin.Forms.Application.Current?.MainPage;
            while (true)
            {
                if (page?.Navigation.ModalStack.Count > 0)
                    page = page.Navigation.ModalStack.Last();
                else if (page is NavigationPage nav)
                    page = nav.CurrentPage;
                else if (page is FlyoutPage flyout)
                    page = flyout.Detail;
                else if (page is TabbedPage tabs)
                    page = tabs.CurrentPage;
                else
                    return page;
            }
        }

        private static void Send(Page page, string method) =>
            typeof(Page).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(page, null);

        private static void Follow()
        {
            var page = VisiblePage();
            if (page == _visible)
                return;
            var old = _visible;
            _visible = page;
            if (old != null)
                Send(old, "SendDisappearing");
            if (page != null)
            {
                // A page on screen, and the pages that hold it, have renderers, which lets them show alerts.
                for (Element shown = page; shown is Page; shown = shown.Parent)
                    typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(shown, true);
                Send(page, "SendAppearing");
            }
        }
    }
}
