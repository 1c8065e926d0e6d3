/*
 * Hosts a scanner view model and lets a caller await PageClosedTask to learn when the page closes,
 * with TagIds taken from the view model on Done. Done and OnDisappearing both complete the same
 * TaskCompletionSource through TrySetResult, so whichever runs first sets the result and later
 * calls do nothing.
 */
using RenlaLor.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZxingScannerPage : ContentPage
    {
        private ZxingScannerViewModel _viewModel;

        public Task PageClosedTask
        {
            get { return tcs.Task; }
        }

        /// <summary>
        /// Made once per page, so a reused page keeps its first result.
        /// </summary>
        private TaskCompletionSource<bool> tcs { get; set; }

        public List<string> TagIds;


        public ZxingScannerPage()
        {
            InitializeComponent();
            this.BindingContext = _viewModel = new ZxingScannerViewModel();
            tcs = new TaskCompletionSource<bool>();
            TagIds = new List<string>();
            

        }

        private async void Done_Clicked(object sender, EventArgs e)
        {
            // This takes the view model's list itself rather than a copy.
            TagIds = _viewModel.TagIds;

            // Blocks a second Done tap while the pop is awaited.
            IsEnabled = false;
            await Navigation.PopAsync();
            // The caller awaiting PageClosedTask reads TagIds only after the pop finishes.
            tcs.TrySetResult(true);
        }

        private async void Clear_Clicked(object sender, EventArgs e)
        {
            // Before Done, TagIds is its own list; after Done it is the view model's list, so both
            // clears empty the same list.
            TagIds.Clear();
            _viewModel.TagIds.Clear();
            // Reset together with the list so the count matches the now empty list.
            _viewModel.TagCount= 0;
            
        }

        protected override void OnDisappearing()
        {
            // Left by the back button: the caller goes on with no tags.
            tcs.TrySetResult(false);
            base.OnDisappearing();
        }



    }
}
