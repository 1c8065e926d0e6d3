/*
 * Shows a title and a scrollable list of string options in a popup and lets a caller await the
 * chosen option through PagePopupTask. Tapping an item records the tapped Frame and pops the
 * popup, and on disappearing the page completes the task with that Frame's BindingContext, or with
 * null if nothing was tapped.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnSelectionPopupPage : PopupPage
    {
        TaskCompletionSource<object> _taskCompletionSource;

        bool itemSelected;

        Frame frame;

        public ReturnSelectionPopupPage(string title, string[] options)
        {
            // Here we use a TaskCompletionSource rather than a regular Task so can have it give us back a result
            _taskCompletionSource = new TaskCompletionSource<object>();

            InitializeComponent();

            PopupTitle.Text = title;

            // Each option gets 65 units of height, capped at 300: three options give 195, while
            // six give 390 and are capped to 300.
            ItemList.HeightRequest = 65 * options.Count();
            ItemList.HeightRequest = ItemList.HeightRequest > 300 ? 300 : ItemList.HeightRequest;
            ItemList.ItemsSource = options;
        }

        public Task<object> PagePopupTask => _taskCompletionSource.Task;

        public void SetPopupResult(object result)
        {
            // TaskCompletionSource.SetResult throws if the task is already complete, so this must
            // run only once per page.
            _taskCompletionSource.SetResult(result);
        }

        async void ItemTapped(object sender, System.EventArgs e)
        {
            itemSelected = true;

            // The tapped Frame's BindingContext becomes the popup's result in OnDisappearing.
            frame = sender as Frame;

            await PopupNavigation.Instance.PopAsync(true);
        }

        protected override void OnDisappearing()
        {
            // Closing the popup any other way leaves itemSelected false, so the awaiting caller
            // gets null.
            if(itemSelected)
            {
                SetPopupResult(frame.BindingContext);
            }
            else
            {
                SetPopupResult(null);
            }

            base.OnDisappearing();
        }
    }
}
