/*
 * Shows a success message in a popup. It also exposes a task that a caller can await, which
 * completes with true when the popup disappears.
 */
using Rg.Plugins.Popup.Pages;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuccessPopupPage : PopupPage
    {
        TaskCompletionSource<bool> _taskCompletionSource;
        public SuccessPopupPage(string errMsg)
        {
            _taskCompletionSource = new TaskCompletionSource<bool>();

            InitializeComponent ();

            successDescription.Text = errMsg;
        }


        async void Cancel_Clicked(System.Object sender, System.EventArgs e)
        {
            // Closes the top popup with animation.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        public Task<bool> PagePopupTask
        {
            get { return _taskCompletionSource.Task; }
        }

        public void SetPopupResult(bool result)
        {
            // The task can be completed only once. A second SetResult, including the one
            // OnDisappearing makes after an earlier call, throws.
            _taskCompletionSource.SetResult(result);
        }

        protected override void OnDisappearing()
        {
            // The result is set before the base handling, so an awaiting caller continues with
            // true.
            SetPopupResult(true);
            base.OnDisappearing();
        }
    }
}
