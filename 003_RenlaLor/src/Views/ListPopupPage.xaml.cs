/*
 * Shows a titled, searchable list in a popup and gives the caller a result through an awaitable
 * task. The constructor binds the list and the search box filters it. In selection mode, tapping
 * an item pops the page and completes the task with that item. Otherwise, closing completes it
 * with null.
 */
using Rg.Plugins.Popup.Pages;
using RenlaLor.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListPopupPage : PopupPage
    {
        TaskCompletionSource<object> _taskCompletionSource;
        List<ListItemModel> ItemList = new List<ListItemModel>();
        bool itemSelected;
        PopupMode Mode;

        public ListPopupPage(string title, List<ListItemModel> details, PopupMode mode = PopupMode.ViewOnly)
        {
            _taskCompletionSource = new TaskCompletionSource<object>();
            InitializeComponent();

            PopupTitle.Text = title;
            Mode = mode;

            ItemList = details;
            DetailList.ItemsSource = ItemList;
        }

        //Method to return Result when popping the page
        public Task<object> PagePopupTask => _taskCompletionSource.Task;
        public void SetPopupResult(object result)
        {
            // A TaskCompletionSource can be completed only once; a second SetResult throws
            // InvalidOperationException.
            _taskCompletionSource.SetResult(result);
        }

        private void Handle_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Blank search text restores the full list. Otherwise the match is case-insensitive by
            // upper-casing both sides, so "ab" matches a Primary of "Cab".
            if (string.IsNullOrWhiteSpace(e.NewTextValue))
                DetailList.ItemsSource = ItemList;
            else
                DetailList.ItemsSource = ItemList.Where(x => x.Primary.ToUpper().Contains(e.NewTextValue.ToUpper()));
        }

        private async void ItemTapped(object sender, System.EventArgs e)
        {
            Frame selectedItem = sender as Frame;
            object item = selectedItem.BindingContext;

            if (Mode == PopupMode.ReturnSelection)
            {
                // Set before popping so OnDisappearing skips its null result and the task is
                // completed with the item.
                itemSelected = true;
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                SetPopupResult(item);
            }
        }

        protected override void OnDisappearing()
        {
            if (!itemSelected)
                SetPopupResult(null);

            base.OnDisappearing();
        }
    }
}
