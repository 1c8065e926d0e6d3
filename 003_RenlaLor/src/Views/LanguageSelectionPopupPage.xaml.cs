/*
 * Shows a popup where the user picks English or Mandarin, and lets the caller await the choice
 * through PagePopupTask. A tap records the language in GlobalSettings, rebuilds the app's merged
 * resource dictionaries, completes the task with true, then closes the popup. If the popup
 * disappears without a tap, OnDisappearing completes the task with false instead.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using RenlaLor.Helpers;
using RenlaLor.Language;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LanguageSelectionPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Completed exactly once with the outcome, since SetResult throws if the task already has
        /// a result.
        /// </summary>
        TaskCompletionSource<bool> _taskCompletionSource;
        /// <summary>
        /// Set before the popup closes so OnDisappearing does not try to complete the task a second
        /// time.
        /// </summary>
        bool itemSelected = false;

        public LanguageSelectionPopupPage()
        {
            _taskCompletionSource = new TaskCompletionSource<bool>();
            InitializeComponent();

        }

        public Task<bool> PagePopupTask
        {
            get
            {
                return _taskCompletionSource.Task;
            }
        }

        public void SetPopupResult(bool result)
        {
            _taskCompletionSource.SetResult(result);
        }

        async void EnglishTapped(object sender, EventArgs e)
        {
            // Disabling the page stops a second tap from running a handler again and calling
            // SetResult twice.
            IsEnabled = false;
            itemSelected = true;
            GlobalSettings.Language = "English";
            // Cleared first because ChangeTheme only adds, so old theme and language dictionaries
            // would otherwise pile up.
            Application.Current.Resources.MergedDictionaries.Clear();
            ChangeTheme();
            //Pop the Popup, after the selection is made
            SetPopupResult(true);
            await PopupNavigation.Instance.PopAsync(true);
        }

        async void MandarinTapped(object sender, EventArgs e)
        {
            IsEnabled = false;
            itemSelected = true;
            GlobalSettings.Language = "Mandarin";
            Application.Current.Resources.MergedDictionaries.Clear();
            ChangeTheme();
            SetPopupResult(true);
            await PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Picks the theme from DarkMode, then the Chinese dictionary only when Language is exactly
        /// "Mandarin" and English otherwise.
        /// </summary>
        void ChangeTheme()
        {
            if (GlobalSettings.DarkMode)
            {
                Application.Current.Resources.MergedDictionaries.Add(new Theme.DarkTheme());
            }
            else
            {
                Application.Current.Resources.MergedDictionaries.Add(new Theme.LightTheme());
            }
            if (GlobalSettings.Language == "Mandarin")
            {
                Application.Current.Resources.MergedDictionaries.Add(new Chinese());
            }
            else
            {
                Application.Current.Resources.MergedDictionaries.Add(new English());
            }
        }

        protected override void OnDisappearing()
        {
            // Closing without a choice still completes the task, so callers awaiting PagePopupTask
            // get false.
            if (itemSelected == false)
            {
                SetPopupResult(false);
            }

            base.OnDisappearing();
        }
    }
}
