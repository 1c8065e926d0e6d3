/*
 * Runs a packing screen. The constructor builds a PackingViewModel from the given serials and
 * order numbers and makes it the binding context. Button handlers disable the page while they
 * await view-model work (query, upload, clear), or they open an item list or a camera scanner
 * page. Scanned codes reach the view model through SearchSerial, either from the camera page or
 * from a hardware scanner resolved through FreshIOC. OnAppearing and OnDisappearing work as a
 * pair: on RFID logins they call UpdateIn and UpdateOut, and otherwise they enable the scanner and
 * attach its handlers, then disable it and detach them.
 */
namespace RenlaLor.Views {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Acr.UserDialogs;
    using Plugin.SimpleAudioPlayer;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using JsonDataClass;
    using RenlaLor.Data;
    using RenlaLor.Models;
    using RenlaLor.Services;
    using RenlaLor.ViewModels;
    using FreshMvvm;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackingPage : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Assigned once in the constructor and also used as BindingContext, so the bindings and
        /// the handlers share the same view-model state.
        /// </summary>
        private global::RenlaLor.ViewModels.PackingViewModel _viewModel;
        
        /// <summary>
        /// Flips on every Cell_OnAppearing call, so the stripes follow the order in which cells
        /// appear rather than their index in the list.
        /// </summary>
        private bool _isRowEven;
        
        /// <summary>
        /// Holds the cell that ViewCell_Tapped last highlighted, while _previousColor keeps that
        /// cell's color from before the highlight so the next tap can restore it.
        /// </summary>
        private global::Xamarin.Forms.ViewCell _previousCell;
        
        private global::Xamarin.Forms.Color _previousColor;
        
        /// <summary>
        /// Getter-only, so it can be set only in the constructor.
        /// </summary>
        protected Acr.UserDialogs.IUserDialogs _Dialogs {
            get;
        }

        public PackingPage(List<JsonItemSerial> serialList, List<string> orderNos)
		{
			InitializeComponent();
            _Dialogs = UserDialogs.Instance;
            _isRowEven = false;

            this.BindingContext = _viewModel = new PackingViewModel(serialList, orderNos);
        }

        public void SetButtonGrid()
        {
            
        }

        private async void ViewScan_Clicked(object sender, EventArgs e)
        {
            // Disabling the whole page blocks repeated taps while the awaited work runs, and it is
            // re-enabled afterwards.
            this.IsEnabled = false;
            if (_viewModel.ScannedSerials.Count != 0)
            {
                await Navigation.PushAsync(new ItemListPage(_viewModel.ScannedSerials));
            }
            else
            {
                await DisplayAlert("Error", "No tags has been scanned", "OK");
            }
            this.IsEnabled = true;
        }

        private async void Confirm_Clicked(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            // The page is popped only when UploadData returns false, and a true result leaves it
            // open.
            if (!await _viewModel.UploadData())
            {
                await Navigation.PopAsync();
            }
            this.IsEnabled = true;
        }

        private async void Query_Clicked(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            try
            {
                if (_viewModel.TempTags.Count != 0)
                {
                    // The loading dialog is disposed, and so closed, when QueryTagAsync finishes
                    // or throws. An exception propagates through the awaits to the catch below and
                    // is shown as an alert.
                    await Task.Run(async () =>
                    {
                        using (_Dialogs.Loading("Query data from server..."))
                        {
                            await _viewModel.QueryTagAsync();
                        }
                    });
                }
                else
                {
                    await DisplayAlert("Error", "No tags has been scanned", "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }

            this.IsEnabled = true;
        }

        private async void Clear_Clicked(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            // As with Confirm, the page is popped only when ClearData returns false.
            if (!await _viewModel.ClearData())
            {
                await Navigation.PopAsync();
            }
            this.IsEnabled = true;
        }

        private async void BarcodeScan_Clicked(object sender, EventArgs e)
        {
            var scanPage = new ZxingScannerPage();
            await Navigation.PushAsync(scanPage);
            // Awaiting PageClosedTask means TagIds is read only after the scanner page has closed,
            // and then each collected id is searched in turn.
            await scanPage.PageClosedTask;
            foreach (var tagId in scanPage.TagIds)
            {
                ScanBarcode(tagId);
            }
        }

        /// <summary>
        /// The method contains no await, so SearchSerial runs synchronously on the trimmed code.
        /// </summary>
        private async void ScanBarcode(string barcode)
        {
            _viewModel.SearchSerial(barcode.Trim());
        }

        private void ScannedDataCollected(object sender, StatusEventArgs a_status)
        {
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
            var selected = (ViewCell)sender;
            if (selected.View != null)
            {
                // Only views still at the default color get a stripe, so a cell that already has a
                // color keeps it. For example, the first cell appears while _isRowEven is false
                // and turns transparent, and the second turns light gray.
                if (selected.View.BackgroundColor == default(Color))
                {
                    if (_isRowEven)
                    {
                        selected.View.BackgroundColor = Color.LightGray;
                    }
                    else
                    {
                        selected.View.BackgroundColor = Color.Transparent;
                    }
                        
                }
            }
            // The toggle runs even when View is null or the color is kept, so such cells still
            // shift the stripe pattern.
            _isRowEven = !_isRowEven;
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (_previousCell != null)
            {
                // Restores the color of the previously tapped cell before the new cell is
                // highlighted, so that only one row is highlighted at a time.
                _previousCell.View.BackgroundColor = _previousColor;
            }

            var selected = (ViewCell)sender;
            if (selected.View != null)
            {
                // The color is saved before it is overwritten, which is what allows the restore on
                // the next tap.
                _previousColor = selected.View.BackgroundColor;
                _previousCell = selected;
                selected.View.BackgroundColor = Color.FromHex("#007BFF");
            }
        }

        protected override void OnAppearing()
        {
            if (GlobalVariables.LoginAuth.IsRFID)
                _viewModel.UpdateIn();
            else
            {
                // Each appearance subscribes both handlers again, and OnDisappearing removes them,
                // so each visible period has one subscription.
                var scanner = FreshIOC.Container.Resolve<IScanner>();
                scanner.Enable();

                // Subscribe to the ScanDataCollected event
                scanner.OnScanDataCollected += ScannedDataCollected;

                // Subscribe to the StatusChanged event
                scanner.OnStatusChanged += ScannedStatusChanged;

                // UPC-E0 and UPC-E1 decoding are turned off before the config is applied.
                ZebraScannerConfig config = new ZebraScannerConfig();
                config.IsUPCE0 = false;
                config.IsUPCE1 = false;
                scanner.SetConfig(config);
            }
            
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            if (GlobalVariables.LoginAuth.IsRFID)
            {
                _viewModel.UpdateOut();
            }
            else
            {
                var scanner = FreshIOC.Container.Resolve<IScanner>();
                if (scanner != null)
                {
                    scanner.Disable();

                    // Unsubscribe to the ScanDataCollected event
                    scanner.OnScanDataCollected -= ScannedDataCollected;

                    // Unsubscribe to the StatusChanged event
                    scanner.OnStatusChanged -= ScannedStatusChanged;
                }
            }
            

            base.OnDisappearing();
        }
    }
}
