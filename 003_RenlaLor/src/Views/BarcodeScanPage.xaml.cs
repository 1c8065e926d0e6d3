using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenlaLor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    /// <summary>
    /// Scans the bin to put serials away to: rack and level make the location, the server gives its
    /// bin; PageClosedTask is true once a bin is confirmed.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BarcodeScanPage : ContentPage
    {
        readonly BarcodeScanViewModel _viewModel;
        readonly TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

        public BarcodeScanPage(List<string> locationList)
        {
            InitializeComponent();
            BindingContext = _viewModel = new BarcodeScanViewModel(locationList);
        }

        public Task<bool> PageClosedTask => tcs.Task;
        public string Serial => _viewModel.Serial;
        public int BinId => _viewModel.BinId;

        void Search_Clicked(object sender, EventArgs e)
        {
            _viewModel.SearchSerial();
        }

        async void Confirm_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync(false);
            tcs.TrySetResult(true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            tcs.TrySetResult(false);
        }
    }
}
