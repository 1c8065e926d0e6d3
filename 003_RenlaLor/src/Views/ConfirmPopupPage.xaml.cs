/*
 * Shows a confirmation popup and reports the user's choice through a task. Each button records the
 * choice and pops the page. When the page disappears, it runs the optional action on confirm and
 * then completes PagePopupTask with the choice, so a caller can push the page and await that task.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmPopupPage : PopupPage
    {
        TaskCompletionSource<bool> _taskCompletionSource;
        Action confirmAction;
        bool confirm;

        public ConfirmPopupPage(string description, Action action = null)
        {
            InitializeComponent();
            _taskCompletionSource = new TaskCompletionSource<bool>();
            confirm = false;

            Description.Text = description;
            confirmAction = action;
        }

        public Task<bool> PagePopupTask => _taskCompletionSource.Task;

        async void Confirm_Clicked(System.Object sender, System.EventArgs e)
        {
            // Disabling the page blocks further taps while the pop animation runs.
            IsEnabled = false;
            confirm = true;
            await PopupNavigation.Instance.PopAsync(true);
            IsEnabled = true;
        }

        async void Cancel_Clicked(System.Object sender, System.EventArgs e)
        {
            IsEnabled = false;
            confirm = false;
            await PopupNavigation.Instance.PopAsync(true);
            IsEnabled = true;
        }

        public void SetPopupResult(bool result)
        {
            // SetResult throws if the task already holds a result, so this can succeed only once
            // per page instance.
            _taskCompletionSource.SetResult(result);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The action runs before the task completes, so it finishes before an awaiting caller
            // sees the result.
            if (confirm && confirmAction != null)
                confirmAction();
            // If the page closes without either button being tapped, confirm is still false, so
            // the result is false.
            SetPopupResult(confirm);
        }
    }
}
