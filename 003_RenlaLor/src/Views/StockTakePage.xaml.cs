/*
 * Runs a stock-take screen where serial numbers come from a hardware scanner, a camera scanner
 * page or typed quantities, and each trimmed code goes to the view model's SearchSerial. The
 * hardware scanner is enabled and subscribed in OnAppearing, released in OnDisappearing and while
 * a quantity Entry has focus, and re-armed when that Entry loses focus. In RFID or Receiving mode
 * the page calls the view model's UpdateIn and UpdateOut instead of touching the scanner. The
 * button handlers disable the page while their awaited work runs. List rows get alternating
 * backgrounds, and one tapped row at a time is highlighted.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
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
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockTakePage : ContentPage
    {
        private StockTakeViewModel _viewModel;
        protected IUserDialogs _Dialogs { get; }
        /// <summary>
        /// Flips on every cell appearance, so the stripe a row gets depends on the order cells
        /// appear, not on the item's index.
        /// </summary>
        private bool _isRowEven;
        /// <summary>
        /// The single highlighted cell, paired with _previousColor, its background before
        /// highlighting, which is restored on the next tap.
        /// </summary>
        private ViewCell _previousCell;
        private Color _previousColor;

        public StockTakePage(List<JsonItemSerial> serialList, string binCode, string type)
        {
            InitializeComponent();
            _Dialogs = UserDialogs.Instance;
            _isRowEven = false;
            // The same view model instance is the binding source and the object every handler
            // below calls.
            BindingContext = _viewModel = new StockTakeViewModel(serialList, binCode, type);
        }

        public void SetButtonGrid()
        {
        }

        private async void ViewMissing_Clicked(object sender, EventArgs e)
        {
            // Disabling the page blocks repeated taps while navigation is awaited; an empty
            // missing list pushes nothing.
            this.IsEnabled = false;
            if (_viewModel.MissingSerials.Count != 0)
            {
                await Navigation.PushAsync(new ItemListPage(_viewModel.MissingSerials));
            }

            this.IsEnabled = true;
        }

        private async void Confirm_Clicked(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            // ClearData runs only when the upload reports success, so a failed upload leaves the
            // counted data in place.
            if (await _viewModel.UploadData())
            {
                await _viewModel.ClearData();
            }
            this.IsEnabled = true;
        }

        private async void Clear_Clicked(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            // The page is popped only when ClearData returns false.
            if (!await  _viewModel.ClearData())
            {
                await Navigation.PopAsync();
            }
            this.IsEnabled = true;
        }

        private async void BarcodeScan_Clicked(object sender, EventArgs e)
        {
            var scanPage = new ZxingScannerPage();
            await Navigation.PushAsync(scanPage);
            // Awaiting PageClosedTask means TagIds is read only after the camera page has closed;
            // each id then goes through the same ScanBarcode path as hardware scans.
            await scanPage.PageClosedTask;

            foreach (string i in scanPage.TagIds)
            {
                ScanBarcode(i);
            }
        }

        private async void Entry_Focused(object sender, FocusEventArgs e)
        {
            var entry = sender as Entry;
            // The cast requires the Entry's binding context to be a StockCountSNItemData; any
            // other type throws InvalidCastException.
            var itemData = (StockCountSNItemData)entry.BindingContext;

            if (e.IsFocused)
            {
                // Releasing the scanner while the Entry has focus stops hardware scans from
                // reaching ScanBarcode during manual entry.
                if (!GlobalVariables.LoginAuth.IsRFID)
                {
                    IScanner scanner = FreshIOC.Container.Resolve<IScanner>();
                    if (scanner != null)
                    {
                        //Release Scanner
                        scanner.Disable();
                        scanner.OnScanDataCollected -= ScannedDataCollected;
                        scanner.OnStatusChanged -= ScannedStatusChanged;
                    }
                }
            }
            else
            {
                // On leaving the Entry the scanner is re-armed with the same setup and condition as
                // OnAppearing; subscribing again here relies on the focus branch having
                // unsubscribed first, otherwise each scan would be handled twice.
                if (!GlobalVariables.LoginAuth.IsRFID && GlobalVariables.OpMode != OperationMode.Receiving)
                {
                    IScanner scanner = FreshIOC.Container.Resolve<IScanner>();
                    scanner.Enable();
                    scanner.OnScanDataCollected += ScannedDataCollected;
                    scanner.OnStatusChanged += ScannedStatusChanged;
                    var cfg = new ZebraScannerConfig();
                    cfg.IsUPCE0 = false;
                    cfg.IsUPCE1 = false;
                    scanner.SetConfig(cfg);
                }

                // Normalises the typed count: zero or negative becomes 1, and an item with Qty 1
                // is held at 1, so Qty 1 with CountedQty 3 resets to 1 while Qty 5 with CountedQty
                // 3 is kept. The Entry text is rewritten because the item was changed directly,
                // and UpdateData runs on every unfocus either way.
                if (itemData.CountedQty <= 0)
                {
                    itemData.CountedQty = 1;
                    entry.Text = itemData.CountedQty.ToString();
                }
                else
                {
                    if (itemData.Qty == 1 && itemData.CountedQty != 1)
                    {
                        itemData.CountedQty = 1;
                        entry.Text = itemData.CountedQty.ToString();
                    }
                }

                _viewModel.UpdateData(itemData);
            }
        }

        private void Entry_Completed(object sender, EventArgs e)
        {
        }

        private async void ScanBarcode(string barcode) //scanner
        {    
            // Trimming removes surrounding whitespace from both hardware and camera scans before
            // the search.
            _viewModel.SearchSerial(barcode.Trim());
        }

        private void ScannedDataCollected(object sender, StatusEventArgs a_status)
        {
            // Only Data is passed on; the barcode type is stored but unused afterwards.
            Barcode barcode = new Barcode();
            barcode.Data = a_status.Data;
            barcode.Type = a_status.BarcodeType;
            Console.WriteLine(barcode.Data);
            ScanBarcode(barcode.Data);
        }

        private void ScannedStatusChanged(object sender, string a_message)
        {
        }

        private void Cell_OnAppearing(object sender, EventArgs e)
        {
            ViewCell cell = (ViewCell)sender;

            if (cell.View != null)
            {
                // Only a view whose background is still the default gets a stripe, so a
                // re-appearing cell keeps its first color, though the parity flag still flips.
                if (cell.View.BackgroundColor ==  default(Color))
                {
                    if (_isRowEven)
                        cell.View.BackgroundColor = Color.LightGray;
                    else
                        cell.View.BackgroundColor = Color.Transparent;
                }
            }

            _isRowEven = !_isRowEven;
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            // Restores the previous cell's own color before a new cell is highlighted.
            if (_previousCell != null)
                _previousCell.View.BackgroundColor = _previousColor;

            ViewCell cell = (ViewCell)sender;

            if (cell.View != null)
            {
                // The color is saved before it is overwritten so the next tap can restore it.
                _previousColor = cell.View.BackgroundColor;
                _previousCell = cell;
                cell.View.BackgroundColor = Color.FromHex("#007BFF");
            }
        }

        protected override void OnAppearing()
        {
            // The scanner is configured with UPC-E0 and UPC-E1 turned off each time the page
            // appears in hardware-scanner mode.
            if (GlobalVariables.LoginAuth.IsRFID || GlobalVariables.OpMode == OperationMode.Receiving)
            {
                _viewModel.UpdateIn();
            }
            else
            {
                IScanner scanner = FreshIOC.Container.Resolve<IScanner>();

                scanner.Enable();
                scanner.OnScanDataCollected += ScannedDataCollected;
                scanner.OnStatusChanged += ScannedStatusChanged;
                var cfg = new ZebraScannerConfig();
                cfg.IsUPCE0 = false;
                cfg.IsUPCE1 = false;
                scanner.SetConfig(cfg);
            }

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Mirrors OnAppearing so each subscription added there is removed here under the same
            // condition.
            if (GlobalVariables.LoginAuth.IsRFID || GlobalVariables.OpMode == OperationMode.Receiving)
            {
                _viewModel.UpdateOut();
            }
            else
            {
                IScanner scanner = FreshIOC.Container.Resolve<IScanner>();
                if (scanner != null)
                {
                    //Release Scanner
                    scanner.Disable();
                    scanner.OnScanDataCollected -= ScannedDataCollected;
                    scanner.OnStatusChanged -= ScannedStatusChanged;
                }
            }
            base.OnDisappearing();
        }
    }
}
