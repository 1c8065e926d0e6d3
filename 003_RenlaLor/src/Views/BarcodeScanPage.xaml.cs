using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JsonDataClass;
using RenlaLor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    /// <summary>
    /// Scans the bin to put serials away to: rack and level make the location, the server gives its
    /// bin. With scanned serials it takes the serial they merge or go into instead. PageClosedTask
    /// is true once a bin or serial is confirmed.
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

        public BarcodeScanPage(List<JsonItemSerial> serialList)
        {
            InitializeComponent();
            BindingContext = _viewModel = new BarcodeScanViewModel(serialList);
        }

        public Task<bool> PageClosedTask => tcs.Task;
        public string Serial => _viewModel.Serial;
        public int BinId => _viewModel.BinId;

        void Search_Clicked(object sender, EventArgs e)
        {
            _viewModel.SearchSerial(SerialEntry.Text?.Trim());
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
