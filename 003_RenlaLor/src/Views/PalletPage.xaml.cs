/*
 * Code-behind for a page that collects serial or tag scans and hands them to a PalletViewModel,
 * which is also the page's binding context. Scans arrive from one of three sources: an RFID reader
 * (the view model's UpdateIn/UpdateOut), a handheld scanner resolved as IScanner, or a camera
 * scanner page. Scanner and camera input is trimmed and passed to the view model's SearchSerial.
 * Button handlers let the user view, query, upload or clear the scanned data, disabling the page
 * while each one runs. List cells get alternating row colours and a single tapped-row highlight.
 */
using Acr.UserDialogs;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;
using RenlaLor.Data;
using RenlaLor.Services;
using RenlaLor.ViewModels;
using RenlaLor.Models;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PalletPage : ContentPage
    {
        #region Global Definition
        private PalletViewModel _viewModel;
        protected IUserDialogs _Dialogs { get; }
        /// <summary>
        /// Flips on every cell appearance, so consecutive cells alternate between transparent and
        /// light grey.
        /// </summary>
        private bool _isRowEven;
        /// <summary>
        /// Remembers the highlighted cell and its earlier colour so the next tap can restore it.
        /// </summary>
        ViewCell _previousCell = null;
        Color _previousColor;

        public PalletPage()
        {
            InitializeComponent();

            _Dialogs = UserDialogs.Instance;
            _isRowEven = false;

            // The view model gets this page's Navigation, and the same instance is the binding
            // context.
            this.BindingContext = _viewModel = new PalletViewModel(Navigation);
        }

        public void SetButtonGrid()
        {
           
        }
        #endregion

        #region Main Operation
        async void ViewScan_Clicked(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            if (_viewModel.ScannedSerials.Count != 0)
            {
                // The scanned-serials list is passed to the list page, which only opens when the
                // list is non-empty.
                await Navigation.PushAsync(new ItemListPage(_viewModel.ScannedSerials));
            }
            else
            {
                await DisplayAlert("Error", "No tags has been scanned", "OK");
            }

            this.IsEnabled = true;
        }

        async void Confirm_Clicked(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            // The page stays disabled until the upload task completes, which blocks repeated taps.
            await _viewModel.UploadData();
            this.IsEnabled = true;
        }

        async void BarcodeScan_Clicked(object sender, EventArgs e)
        {
            ZxingScannerPage scanPage = new ZxingScannerPage();
            await Navigation.PushAsync(scanPage);
            // Waits until the camera page closes, then feeds each collected tag ID through the
            // same path as hardware scans.
            await scanPage.PageClosedTask;

            foreach (var item in scanPage.TagIds)
            {
                ScanBarcode(item);
            }
        }

        async void Query_Clicked(object sender, EventArgs e)
        {
            this.IsEnabled = false;

            var resp = new ResponseMessage();
            try
            {                
                if (_viewModel.TempTags.Count != 0)
                {
                    // The query runs off the UI thread. The loading dialog is disposed, and so
                    // closed, as soon as the query returns.
                    await Task.Run(async () =>
                    {
                        using (_Dialogs.Loading("Query data from server...", null, null, true))
                            resp = await _viewModel.QueryTagAsync();
                    });

                    if (!resp.Success)
                    {
                        await DisplayAlert("Error", resp.Message, "OK");
                        // On a failed query the message is shown and all scanned data is cleared.
                        _viewModel.ClearData();
                    }                    
                }
                else
                    await DisplayAlert("Error", "No tags has been scanned", "OK");
            }
            catch (Exception ex)
            {
                // Any exception from the query or dialogs is shown, and the page is still
                // re-enabled afterwards.
                await DisplayAlert("Error", ex.Message, "OK");
            }
            
            this.IsEnabled = true;
        }

        async void Clear_Clicked(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            _viewModel.ClearData();
            this.IsEnabled = true;
        }

        private async void ScanBarcode(string barcode)
        {      
            // Whitespace is trimmed before lookup, so padded scanner input matches stored serials.
            _viewModel.SearchSerial(barcode.Trim());
        }
        #endregion

        #region Handheld Zebra Methods
        private void ScannedDataCollected(object sender, StatusEventArgs a_status)
        {
            // The barcode type is recorded, but only Data is logged and passed on for lookup.
            Barcode barCode = new Barcode();
            barCode.Data = a_status.Data;
            barCode.Type = a_status.BarcodeType;

            System.Console.WriteLine(barCode.Data);

            ScanBarcode(barCode.Data);
        }

        private void ScannedStatusChanged(object sender, string a_message) { }
        #endregion

        #region Additional for Grid Style
        void Cell_OnAppearing(object sender, EventArgs e)
        {
            var viewCell = (ViewCell)sender;
            if (viewCell.View != null)
            {
                // Only cells whose background is still default(Color) are coloured. Example: the
                // first cell appears while _isRowEven is false and becomes Transparent, then the
                // second becomes LightGray.
                if (viewCell.View.BackgroundColor == default(Color))
                {
                    if (_isRowEven)
                        viewCell.View.BackgroundColor = Color.LightGray;
                    else
                        viewCell.View.BackgroundColor = Color.Transparent;
                }
            }
            // Toggled even when the cell has no view, so such a cell still uses up a row in the
            // alternation.
            _isRowEven = !_isRowEven;
        }

        void ViewCell_Tapped(object sender, EventArgs e)
        {
            // Restores the previously tapped row so that only one row is highlighted at a time.
            if (_previousCell != null)
                _previousCell.View.BackgroundColor = _previousColor;

            var viewCell = (ViewCell)sender;
            if (viewCell.View != null)
            {
                _previousColor = viewCell.View.BackgroundColor;
                _previousCell = viewCell;
                viewCell.View.BackgroundColor = Color.FromHex("#007BFF");
            }
        }
        #endregion       

        #region Base Method Override
        protected override void OnAppearing()
        {
            // The RFID login flag picks between the view model's RFID hooks and the handheld
            // scanner service.
            if (GlobalVariables.LoginAuth.IsRFID)
                _viewModel.UpdateIn();
            else
            {
                var scannerService = FreshMvvm.FreshIOC.Container.Resolve<IScanner>();

                scannerService.Enable();
                // Handlers are added on every appearance and removed in OnDisappearing, so they
                // never stack up across visits.
                scannerService.OnScanDataCollected += ScannedDataCollected;
                scannerService.OnStatusChanged += ScannedStatusChanged;

                ZebraScannerConfig Config = new ZebraScannerConfig();
                // Turns off the two UPC-E symbology options in the scanner configuration.
                Config.IsUPCE0 = false;
                Config.IsUPCE1 = false;

                scannerService.SetConfig(Config);
            }
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            if (GlobalVariables.LoginAuth.IsRFID)
                _viewModel.UpdateOut();
            else
            {
                var scannerService = FreshMvvm.FreshIOC.Container.Resolve<IScanner>();

                // Disables the scanner and detaches both handlers set up in OnAppearing.
                if (scannerService != null)
                {
                    scannerService.Disable();
                    scannerService.OnScanDataCollected -= ScannedDataCollected;
                    scannerService.OnStatusChanged -= ScannedStatusChanged;
                }
            }
            base.OnDisappearing();
        }
        #endregion
    }
}
