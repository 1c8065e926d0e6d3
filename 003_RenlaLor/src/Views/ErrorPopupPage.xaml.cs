/*
 * Shows an error message in a popup, falling back to the app's GeneralErrorText resource, and lets
 * callers await PagePopupTask, which completes with true once the page disappears.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorPopupPage : PopupPage {
        
        /// <summary>
        /// Completed through SetPopupResult; exposed to callers as PagePopupTask.
        /// </summary>
        private TaskCompletionSource<bool> _taskCompletionSource;

        public ErrorPopupPage(string errMsg, bool showErrMsg = true) {
            _taskCompletionSource = new TaskCompletionSource<bool>();
            InitializeComponent();
            // Example: ErrorPopupPage("Timeout", false) shows GeneralErrorText instead of
            // "Timeout", as does an empty message.
            if (showErrMsg && !string.IsNullOrEmpty(errMsg)) {
                errorDescription.Text = errMsg;
            } else {
                App.Current.Resources.TryGetValue("GeneralErrorText", out object value);
                errorDescription.Text = value.ToString();
            }
            
        }
        
        public ErrorPopupPage() {
            _taskCompletionSource = new TaskCompletionSource<bool>();
            InitializeComponent();
            App.Current.Resources.TryGetValue("GeneralErrorText", out object value);
            errorDescription.Text = value.ToString();
        }

        private async void Cancel_Clicked(Object sender, EventArgs e) {
            // Popping raises OnDisappearing, which completes PagePopupTask with true.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }
        public Task<bool> PagePopupTask => _taskCompletionSource.Task;

        public void SetPopupResult(bool result) {
            // A task completes only once; a further SetResult call on this instance throws
            // InvalidOperationException.
            _taskCompletionSource.SetResult(result);
        }

        protected override void OnDisappearing() {
            SetPopupResult(true);
            base.OnDisappearing();
        }

    }
}
