/*
 * Shows a popup list of JsonDetail items narrowed by a search box, and reports the chosen item two
 * ways: through the DidClose event and through PopupClosedTask for callers that await it. A tap
 * raises the event, completes the task with true and pops the popup, while a dismissal without a
 * pick completes it with false in OnDisappearing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JsonDataClass.V2;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPickerPopupPage : PopupPage
    {
        /// <summary>
        /// Created per page instance; its result tells awaiting callers whether an item was picked.
        /// </summary>
        TaskCompletionSource<bool> taskCompletionSource;
        public Task<bool> PopupClosedTask => taskCompletionSource.Task;

        public event CustomDelegate DidClose;
        public delegate void CustomDelegate(JsonDetail detail);

        List<JsonDetail> Details;
        JsonDetail Detail;

        public SearchPickerPopupPage(List<JsonDetail> details) {
            InitializeComponent();
            Details = details;
            taskCompletionSource = new TaskCompletionSource<bool>();
            DetailList.ItemsSource = details;
        }

        void HandleTextChanged(object sender, TextChangedEventArgs e) {
            if (String.IsNullOrWhiteSpace(e.NewTextValue))
                DetailList.ItemsSource = Details;
            else
                DetailList.ItemsSource = Details.Where((x) => x.ItemMasterCode.Contains(e.NewTextValue));
        }

        async void ItemTapped(object sender, ItemTappedEventArgs args) {
            // A second tap while the popup closes finds the result already set.
            if (taskCompletionSource.Task.IsCompleted)
                return;
            Detail = args.Item as JsonDetail;
            if (DidClose != null)
                DidClose(Detail);

            // Setting the result before popping lets the guard above reject further taps during
            // the close animation.
            taskCompletionSource.SetResult(true);
            await PopupNavigation.Instance.PopAsync(true);
        }

        protected override void OnDisappearing() {
            // A non-null Detail means ItemTapped already completed the task, so false is reported
            // only when the popup closes without a pick.
            if (Detail == null)
                taskCompletionSource.SetResult(false);
            base.OnDisappearing();
        }
    }
}
