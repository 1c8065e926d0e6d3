using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FreshMvvm;
using JsonDataClass;
using RenlaLor.Data;
using RenlaLor.Models;
using RenlaLor.Services;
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
            // Here the serial that the others merge into or go onto is scanned, not a bin.
            Title = TitleLabel.Text = GlobalVariables.OpMode == OperationMode.Palletize ? "Scan Pallet Serial" : "Scan Target Serial";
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

        /// <summary>
        /// A scanned serial goes to the serial entry; a scanned bin code, rack and level as on its
        /// label (R01-2), goes to the rack and level entries. Either is then searched.
        /// </summary>
        void ScannedDataCollected(object sender, StatusEventArgs a_status)
        {
            var code = a_status.Data.Trim();
            if (_viewModel.IsPutaway)
            {
                var dash = code.LastIndexOf('-');
                _viewModel.RackSerial = dash < 0 ? code : code.Substring(0, dash);
                _viewModel.LevelSerial = dash < 0 ? string.Empty : code.Substring(dash + 1);
            }
            else
                SerialEntry.Text = code;
            _viewModel.SearchSerial(code);
        }

        protected override void OnAppearing()
        {
            var scanner = FreshIOC.Container.Resolve<IScanner>();
            scanner.Enable();
            scanner.OnScanDataCollected += ScannedDataCollected;
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            var scanner = FreshIOC.Container.Resolve<IScanner>();
            scanner.Disable();
            scanner.OnScanDataCollected -= ScannedDataCollected;
            base.OnDisappearing();
            tcs.TrySetResult(false);
        }
    }
}
