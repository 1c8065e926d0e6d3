/*
 * Prompts for a line of text in a popup and hands the answer to awaiting code through a task.
 * Confirm or Cancel sets a flag and closes the popups. When the page disappears, the task
 * completes with the entered text, or with an empty string otherwise.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ReturnEntryPopupPage : PopupPage
    {
        /// <summary>
        /// Completed in OnDisappearing, so callers awaiting PagePopupTask resume when the popup
        /// closes.
        /// </summary>
        private TaskCompletionSource<object> _taskCompletionSource { get; set; }
        private bool confirm;
        public ReturnEntryPopupPage(string title)
        {
            _taskCompletionSource = new TaskCompletionSource<object>();
            InitializeComponent();

            PopupTitle.Text = title;
            confirm = false;
        }

        async void Confirm_Clicked(System.Object sender, System.EventArgs e)
        {
            confirm = true;
            // Pops every open popup, not only this one; closing raises OnDisappearing, which reads
            // confirm.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
        }
        async void Cancel_Clicked(System.Object sender, System.EventArgs e)
        {
            confirm = false;
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
        }

        public Task<object> PagePopupTask => _taskCompletionSource.Task;

        public void SetPopupResult(object result)
        {
            // A TaskCompletionSource accepts SetResult once; a second call throws.
            _taskCompletionSource.SetResult(result);
        }

        protected override void OnDisappearing()
        {
            // Confirming with blank text gives the same empty-string result as Cancel.
            if(confirm && !string.IsNullOrEmpty(UserEntry.Text))
            {
                SetPopupResult(UserEntry.Text);
            }
            else
            {
                SetPopupResult(string.Empty);
            }
            base.OnDisappearing();
        }
    }
}
