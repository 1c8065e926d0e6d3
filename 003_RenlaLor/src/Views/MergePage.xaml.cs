/*
 * Collects serial numbers for a merge/split flow and hands each one, trimmed, to the shared view
 * model's SearchSerial. Serials can come from a typed prompt, a hardware scanner service or a
 * camera scanner page. Button handlers disable the page while they await, which blocks overlapping
 * taps, and then enable it again. OnAppearing and OnDisappearing both branch on the login's RFID
 * flag. In RFID mode they call UpdateIn and UpdateOut; otherwise they enable and subscribe the
 * scanner, then disable and unsubscribe it. List cells get alternating backgrounds and one
 * highlighted selection at a time.
 */
using Acr.UserDialogs;
using RenlaLor.CustomRenderer;
using RenlaLor.Data;
using RenlaLor.Models;
using RenlaLor.Services;
using RenlaLor.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MergePage : ContentPage
    {
        private readonly MergeSplitViewModel _viewModel;
        /// <summary>
        /// Shared by every cell rather than stored per row. It flips on each Cell_OnAppearing call
        /// and starts false, so the first cell to appear gets the transparent stripe.
        /// </summary>
        private bool _isRowEven;
        protected IUserDialogs _Dialogs { get; }

        public MergePage()
        {
            InitializeComponent();
            _Dialogs = UserDialogs.Instance;
            _isRowEven = false;
            // The view model receives this page's Navigation, and the chained assignment stores
            // the same instance in the field and in BindingContext.
            BindingContext = _viewModel = new MergeSplitViewModel(Navigation);
            // Runs after InitializeComponent, which has to create ButtonGrid before rows and
            // children can be added to it.
            SetButtonGrid();
        }

        public void SetButtonGrid()
        {
            var viewScanBtn = new Button
            {
                Text = "Key In",
                Style = Application.Current.Resources["RedBtnStyle"] as Style
            };
            viewScanBtn.Clicked += KeyInClicked;

            var confirmBtn = new Button
            {
                Style = Application.Current.Resources["RedBtnStyle"] as Style,
                Text = "Confirm"
            };
            confirmBtn.Clicked += Confirm_Clicked;

            var clearBtn = new Button
            {
                Style = Application.Current.Resources["GreyBtnStyle"] as Style,
                Text = "Clear"
            };
            clearBtn.Clicked += Clear_Clicked;

            var barcodeLabel = new Label();
            {
                barcodeLabel.VerticalTextAlignment = TextAlignment.Center;
                barcodeLabel.Text = "Turn on barcode";
                barcodeLabel.TextColor = Color.Black;
                barcodeLabel.Padding = 10;
                barcodeLabel.FontSize = 15;
                barcodeLabel.FontAttributes = FontAttributes.Bold;
            };

            // Two auto-height rows and two equal star columns. Key In fills row 0 across both
            // columns, and row 1 holds Confirm in column 0 and Clear in column 1.
            ButtonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            ButtonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            ButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            ButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

            Grid.SetRow(viewScanBtn, 0);
            Grid.SetColumnSpan(viewScanBtn, 2);

            ButtonGrid.Children.Add(viewScanBtn);
            // This Children.Add overload takes the column first and the row second.
            ButtonGrid.Children.Add(confirmBtn, 0, 1);
            ButtonGrid.Children.Add(clearBtn, 1, 1);
        }

        async void ViewScan_Clicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            if (_viewModel.ScannedSerials.Count != 0)
            {
                await Navigation.PushAsync(new ItemListPage(_viewModel.ScannedSerials));
            }
            else
            {
                await DisplayAlert("Error", "No tags has been scanned", "OK");
            }
            IsEnabled = true;
        }

        async void Confirm_Clicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            // A successful upload shows nothing here; only a failed response shows its Message.
            var resp = await _viewModel.UploadData();
            if (!resp.Success)
            {
                await DisplayAlert("Error", resp.Message, "OK");
            }
            IsEnabled = true;
        }

        async void Query_Clicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            var resp = new ResponseMessage();
            try
            {
                // With no temporary tags the server is never queried, and only the alert is shown.
                if (_viewModel.TempTags.Count != 0)
                {
                    using (_Dialogs.Loading("Query data from server..."))
                    {
                        // The query runs on a worker thread while the loading dialog is showing.
                        // The using block closes the dialog when the query ends or throws, and
                        // resp is set through the closure.
                        await Task.Run(async () =>
                        {
                            resp = await _viewModel.QueryTagAsync();
                        });
                    }

                    if (!resp.Success)
                    {
                        await DisplayAlert("Error", resp.Message, "OK");
                        // A failed query also clears the collected data, so scanning starts again
                        // from empty.
                        _viewModel.ClearData();
                    }
                }
                else
                {
                    await DisplayAlert("Error", "No tags has been scanned", "OK");
                }

            }
            catch (Exception ex)
            {
                // Because of this catch, an exception still reaches the line that enables the page
                // again.
                await DisplayAlert("Error", ex.Message, "OK");
            }
            IsEnabled = true;
        }

        async void KeyInClicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            string answer = await DisplayPromptAsync("Serial Input", "Please input serial number");
            // Both a cancelled prompt (null) and an empty answer are ignored.
            if (!string.IsNullOrEmpty(answer))
            {
                ScanBarcode(answer);
            }
            IsEnabled = true;
        }

        async void Clear_Clicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            // The page is popped only when ClearData reports false; otherwise the user stays on
            // the page.
            if (await _viewModel.ClearData() == false)
            {
                await Navigation.PopAsync();
            }
            IsEnabled = true;
        }

        async void BarcodeScan_Clicked(object sender, EventArgs e)
        {
            var scanPage = new ZxingScannerPage();
            await Navigation.PushAsync(scanPage);
            // Waiting for the scanner page to close ensures TagIds is complete before it is read.
            // Each tag is then passed through ScanBarcode in order.
            await scanPage.PageClosedTask;

            foreach(var tag in scanPage.TagIds)
            {
                ScanBarcode(tag);
            }
        }

        async void ScanBarcode(string barcode)
        {
            // For example, " AB12 " is searched as "AB12".
            _viewModel.SearchSerial(barcode.Trim());
        }

        void ScannedDataCollected(object sender, StatusEventArgs a_status)
        {
            // The barcode type is copied here, but only Data is logged and forwarded.
            var barcode = new Barcode();
            barcode.Data = a_status.Data;
            barcode.Type = a_status.BarcodeType;

            System.Console.WriteLine(barcode.Data);
            ScanBarcode(barcode.Data);
        }

        void ScannedStatusChanged(object sender, string a_message)
        {
        }

        #region ListView Related
        void Cell_OnAppearing(object sender, EventArgs e)
        {
            var viewCell = (ViewCell)sender;
            if (viewCell.View != null)
            {
                // Only views still at the default color are painted, so a cell that already has a
                // color, such as a tapped highlight, keeps it. The flag still flips on every call,
                // even when View is null. Stripes follow the order in which cells appear: three
                // cells appearing in turn get Transparent, LightGray, Transparent.
                if (viewCell.View.BackgroundColor == default(Color))
                {
                    if (_isRowEven)
                    {
                        viewCell.View.BackgroundColor = Color.LightGray;
                    }
                    else
                    {
                        viewCell.View.BackgroundColor = Color.Transparent;
                    }
                }
            }
            _isRowEven = !_isRowEven;
        }

        /// <summary>
        /// Holds the last tapped cell and its color from before it was highlighted, so only one
        /// cell shows the highlight.
        /// </summary>
        private ViewCell _previousCell;
        private Color _previousColor;
        void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (_previousCell != null)
            {
                // The old cell is restored before the new one is highlighted. Tapping the same
                // cell twice therefore saves its restored color rather than the highlight color.
                _previousCell.View.BackgroundColor = _previousColor;
            }
            var viewCell = (ViewCell)sender;
            if (viewCell.View != null)
            {
                _previousColor = viewCell.View.BackgroundColor;
                _previousCell = viewCell;
                viewCell.View.BackgroundColor = Color.FromHex("#007BFF");
            }
        }
        #endregion

        protected override void OnAppearing()
        {
            // The flag is read again on each appearance, so the same test in OnDisappearing undoes
            // whichever branch ran here.
            if (GlobalVariables.LoginAuth.IsRFID)
            {
                _viewModel.UpdateIn();
            }
            else
            {
                //subscribe for scanner
                var scannerService = FreshMvvm.FreshIOC.Container.Resolve<IScanner>();
                scannerService.Enable();
                // Handlers are added on every appearance and removed by OnDisappearing.
                scannerService.OnScanDataCollected += ScannedDataCollected;
                scannerService.OnStatusChanged += ScannedStatusChanged;

                // Each appearance passes a fresh config to SetConfig with UPC-E0 and UPC-E1 turned
                // off.
                var setting = new ZebraScannerConfig();
                setting.IsUPCE0 = false;
                setting.IsUPCE1 = false;

                scannerService.SetConfig(setting);
            }
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Tests the same condition as OnAppearing, so the scanner it enabled is released.
            if (GlobalVariables.LoginAuth.IsRFID)
            {
                _viewModel.UpdateOut();
            }
            else
            {
                //unsubscribe for scanner
                var scannerService = FreshMvvm.FreshIOC.Container.Resolve<IScanner>();
                // The resolved service is checked for null before it is disabled and its handlers
                // are removed.
                if (scannerService != null)
                {
                    scannerService.Disable();
                    scannerService.OnScanDataCollected -= ScannedDataCollected;
                    scannerService.OnStatusChanged -= ScannedStatusChanged;
                }
            }
            base.OnDisappearing();
        }
    }
}
