/*
 * Drives a Xamarin.Forms putaway screen. It builds its list header and row template in code, then
 * feeds serials into the view model's SearchSerial from three sources: a typed prompt, a camera
 * scanner page, or hardware scanner events. Buttons show the scanned list, query the server,
 * upload and clear. OnAppearing and OnDisappearing must take matching branches, either the view
 * model's UpdateIn/UpdateOut or enabling the scanner and subscribing its events, then disabling it
 * and unsubscribing. Row shading shares the _isRowEven flag across cells, and tap highlighting
 * keeps the last tapped cell and its colour so it can be restored.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JsonDataClass;
using RenlaLor.ViewModels;
using RenlaLor.Models;
using RenlaLor.Popups;
using RenlaLor.Data;
using RenlaLor.Services;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PutawayPage : ContentPage
    {
        /// <summary>
        /// Same instance as BindingContext, so XAML bindings and the click handlers act on one view
        /// model.
        /// </summary>
        PutawayViewModel _viewModel;
        /// <summary>
        /// Flipped on every cell appearance. Starting false makes the first row that appears
        /// transparent.
        /// </summary>
        bool _isRowEven;
        /// <summary>
        /// Last tapped cell and its colour before highlighting, used to undo the highlight on the
        /// next tap.
        /// </summary>
        ViewCell _previousCell;
        Color _previousColor;

        /// <summary>
        /// Used only for the loading overlay in Query_Clicked.
        /// </summary>
        protected IUserDialogs _Dialogs { get; }

        public PutawayPage(string binCode)
        {
            InitializeComponent();
            _Dialogs = UserDialogs.Instance;
            _isRowEven = false;
            // The view model receives this page's Navigation, so it can push or pop pages itself.
            // BindingContext is set before SetDynamicView replaces the list header and template.
            BindingContext = _viewModel = new PutawayViewModel(Navigation, binCode);
            SetDynamicView();
        }

        public PutawayPage(List<JsonItemSerial> serials, List<JsonItemOrder> orderNos)
        {
            InitializeComponent();
            _Dialogs = UserDialogs.Instance;
            _isRowEven = false;
            BindingContext = _viewModel = new PutawayViewModel(Navigation, serials, orderNos);
            SetDynamicView();
        }

        /// <summary>
        /// Reads GlobalVariables.OpMode once, at construction. Both branches build the same three
        /// equal-width header columns and the same row template. The header labels carry only
        /// styles. Rows bind RegradedSerialNo, RegradedItemMasterCode and Qty. The result
        /// overwrites whatever header and template SerialListView had before.
        /// </summary>
        public void SetDynamicView()
        {
            if (GlobalVariables.OpMode == OperationMode.TransferPutaway || GlobalVariables.OpMode == OperationMode.ReceivingPutaway)
            {
                Grid ItemGridHeader = new Grid { Style = (Style)Application.Current.Resources["GridStyle"] };
                ItemGridHeader.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                ItemGridHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                ItemGridHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                ItemGridHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                Label lblID = new Label { Style = (Style)Application.Current.Resources["SerialLabel"] };
                Label lblTagID = new Label { Style = (Style)Application.Current.Resources["SkuLabel"] };
                Label lblTagQty = new Label { Style = (Style)Application.Current.Resources["QtyLabel"] };
                Label lblTagHeader = new Label { Text = "Bin", Style = (Style)Application.Current.Resources["WhiteLabel"] };

                ItemGridHeader.Children.Add(lblID, 0, 0);
                ItemGridHeader.Children.Add(lblTagID, 1, 0);
                ItemGridHeader.Children.Add(lblTagQty, 2, 0);

                // The factory runs once per created cell, so each row gets its own grid and labels
                // bound to that row's item.
                var itemTemplate = new DataTemplate(() =>
                {
                    Grid itemGrid = new Grid { Padding = 10 };
                    itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                    itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                    itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                    itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                    Label lblID = new Label { Style = (Style)Application.Current.Resources["BlackLabel"] };
                    Label lblTagID = new Label { Style = (Style)Application.Current.Resources["BlackLabel"] };
                    Label lblTagQty = new Label { Style = (Style)Application.Current.Resources["BlackLabel"] };

                    lblID.SetBinding(Label.TextProperty, "RegradedSerialNo");
                    lblTagID.SetBinding(Label.TextProperty, "RegradedItemMasterCode");
                    lblTagQty.SetBinding(Label.TextProperty, "Qty");

                    itemGrid.Children.Add(lblID, 0, 0);
                    itemGrid.Children.Add(lblTagID, 1, 0);
                    itemGrid.Children.Add(lblTagQty, 2, 0);

                    ViewCell itemCell = new ViewCell()
                    {
                        View = itemGrid
                    };

                    return itemCell;
                });

                SerialListView.Header = ItemGridHeader;
                SerialListView.ItemTemplate = itemTemplate;
            }
            else
            {
                Grid ItemGridHeader = new Grid { Style = (Style)Application.Current.Resources["GridStyle"] };
                ItemGridHeader.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                ItemGridHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                ItemGridHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                ItemGridHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                Label lblID = new Label { Style = (Style)Application.Current.Resources["SerialLabel"] };
                Label lblTagID = new Label { Style = (Style)Application.Current.Resources["SkuLabel"] };
                Label lblTagQty = new Label { Style = (Style)Application.Current.Resources["QtyLabel"] };

                ItemGridHeader.Children.Add(lblID, 0, 0);
                ItemGridHeader.Children.Add(lblTagID, 1, 0);
                ItemGridHeader.Children.Add(lblTagQty, 2, 0);

                var itemTemplate = new DataTemplate(() =>
                {
                    Grid itemGrid = new Grid { Padding = 10 };
                    itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                    itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                    itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                    itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                    Label lblID = new Label { Style = (Style)Application.Current.Resources["BlackLabel"] };
                    Label lblTagID = new Label { Style = (Style)Application.Current.Resources["BlackLabel"] };
                    Label lblTagQty = new Label { Style = (Style)Application.Current.Resources["BlackLabel"] };

                    lblID.SetBinding(Label.TextProperty, "RegradedSerialNo");
                    lblTagID.SetBinding(Label.TextProperty, "RegradedItemMasterCode");
                    lblTagQty.SetBinding(Label.TextProperty, "Qty");

                    itemGrid.Children.Add(lblID, 0, 0);
                    itemGrid.Children.Add(lblTagID, 1, 0);
                    itemGrid.Children.Add(lblTagQty, 2, 0);

                    ViewCell itemCell = new ViewCell()
                    {
                        View = itemGrid
                    };

                    return itemCell;
                });

                SerialListView.Header = ItemGridHeader;
                SerialListView.ItemTemplate = itemTemplate;
            }
        }

        public void SetButtonGrid()
        {
        }

        #region --- BARCODE SCANNER ---

        /// <summary>
        /// Disabling the page blocks repeat taps while awaiting. PushAsync returns once the list
        /// page is shown, not when it closes, so the page is re-enabled right away.
        /// </summary>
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

            // Buttons stay disabled for the whole upload. When UploadData reports false, the stack
            // is unwound back to OrderPage.
            var successUpload = await _viewModel.UploadData();

            if (!successUpload)
                PopUntilDestination(typeof(OrderPage));

            IsEnabled = true;
        }

        /// <summary>
        /// Query runs only when TempTags is non-empty. The server call runs on a worker thread
        /// inside a loading overlay, and the overlay is disposed before any error alert appears.
        /// </summary>
        async void Query_Clicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            ResponseMessage resp = new ResponseMessage();
            try
            {
                if (_viewModel.TempTags.Count != 0)
                {
                    //Activate loading
                    using (IDisposable Loader = _Dialogs.Loading("Query data from server..."))
                    {
                        //Call WS
                        await Task.Run(async () =>
                        {
                            // An exception thrown here surfaces at the awaited Task.Run and is
                            // shown by the catch below as an alert.
                            resp = await _viewModel.QueryTagAsync();
                        });
                    }

                    if (!resp.Success)
                        await DisplayAlert("Error", resp.Message, "OK");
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

            // Reached after any exception too, because the catch swallows it, so the page never
            // stays disabled.
            IsEnabled = true;
        }

        async void Clear_Clicked(object sender, EventArgs e)
        {
            IsEnabled = false;

            _viewModel.ClearData();

            IsEnabled = true;
        }

        async void KeyIn_Clicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            // Cancel returns null, so nothing is searched. An empty entry is skipped as well.
            string promptValue = await DisplayPromptAsync("Serial Input", "Please input serial number", "OK", "Cancel");

            if (!string.IsNullOrEmpty(promptValue))
                ScanBarcode(promptValue);

            IsEnabled = true;
        }

        /// <summary>
        /// The page is not disabled here. Awaiting PageClosedTask means TagIds is read only after
        /// the scanner page closes, and each id is then searched in the order the scanner collected
        /// it.
        /// </summary>
        async void BarcodeScan_Clicked(object sender, EventArgs e)
        {
            var scanPage = new ZxingScannerPage();

            await Navigation.PushAsync(scanPage);

            await scanPage.PageClosedTask;

            List<string> barcodeData = scanPage.TagIds;

            foreach (var barcode in barcodeData)
                ScanBarcode(barcode);
        }

        /// <summary>
        /// Runs synchronously despite async void. Trimming strips the padding and line endings that
        /// scanners or typing can add before the serial reaches the view model.
        /// </summary>
        async void ScanBarcode(string barcode)
        {
            _viewModel.SearchSerial(barcode.Trim());
        }

        /// <summary>
        /// Hardware scanner callback. Of the Barcode built here, only Data is searched; Type is
        /// filled but not used afterwards.
        /// </summary>
        void ScannedDataCollected(object sender, StatusEventArgs a_status)
        {
            Barcode barcodeObj = new Barcode();
            barcodeObj.Data = a_status.Data;
            barcodeObj.Type = a_status.BarcodeType;

            Console.WriteLine(barcodeObj.Data);

            ScanBarcode(barcodeObj.Data);
        }

        void ScannedStatusChanged(object sender, string a_message)
        {
        }

        /// <summary>
        /// The flag flips on every appearance, even when View is null or the cell already has a
        /// colour. Shading therefore follows the order in which cells appear, not item position.
        /// Example: the first three appearances give transparent, light gray, transparent. A cell
        /// whose colour is no longer the default keeps it when it reappears, including the tap
        /// highlight.
        /// </summary>
        void Cell_OnAppearing(object sender, EventArgs e)
        {
            var viewCell = (ViewCell)sender;
            if (viewCell.View != null)
            {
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
        /// The previous cell is restored before the new cell's colour is saved, so the saved colour
        /// is never the highlight. Example: gray cell A tapped turns blue with gray saved. Tapping
        /// A again restores gray, saves gray, and paints it blue again.
        /// </summary>
        void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (_previousCell != null)
            {
                _previousCell.View.BackgroundColor = _previousColor;
            }

            var cell = (ViewCell)sender;

            if (cell.View != null)
            {
                _previousColor = cell.View.BackgroundColor;
                _previousCell = cell;
                cell.View.BackgroundColor = Color.FromHex("#007BFF");
            }
        }

        /// <summary>
        /// RFID logins and Receiving mode use the view model's UpdateIn. Otherwise the IoC scanner
        /// is enabled and subscribed, with UPC-E0 and UPC-E1 decoding turned off.
        /// </summary>
        protected override void OnAppearing()
        {
            IsEnabled = true;

            if (GlobalVariables.LoginAuth.IsRFID || GlobalVariables.OpMode == OperationMode.Receiving)
            {
                _viewModel.UpdateIn();
            }
            else
            {
                var scanner = FreshMvvm.FreshIOC.Container.Resolve<IScanner>();

                scanner.Enable();
                // Handlers are added on every appearance, so OnDisappearing must remove them;
                // otherwise each return to the page would deliver a scan one more time.
                scanner.OnScanDataCollected += ScannedDataCollected;
                scanner.OnStatusChanged += ScannedStatusChanged;

                ZebraScannerConfig config = new ZebraScannerConfig();
                config.IsUPCE0 = false;
                config.IsUPCE1 = false;
                scanner.SetConfig(config);
            }

            base.OnAppearing();
        }

        /// <summary>
        /// Uses the same condition as OnAppearing, so each mode undoes what appearing set up.
        /// </summary>
        protected override void OnDisappearing()
        {
            if (GlobalVariables.LoginAuth.IsRFID || GlobalVariables.OpMode == OperationMode.Receiving)
            {
                _viewModel.UpdateOut();
            }
            else
            {
                var scanner = FreshMvvm.FreshIOC.Container.Resolve<IScanner>();

                if (scanner != null)
                {
                    scanner.Disable();
                    scanner.OnScanDataCollected -= ScannedDataCollected;
                    scanner.OnStatusChanged -= ScannedStatusChanged;
                }
            }
            base.OnDisappearing();
        }

        //pop pages until destination page is reached
        private void PopUntilDestination(Type DestinationPage)
        {
            int firstPopRemovalIndex = 0;
            int pageCountToRemove = 0;

            for (int i = Navigation.NavigationStack.Count - 2; i > 0; i--)
            {
                if (Navigation.NavigationStack[i].GetType().Equals(DestinationPage))
                {
                    break;
                }
                else
                {
                    firstPopRemovalIndex = i;
                    pageCountToRemove++;
                }
            }

            for (int i = 0; i < pageCountToRemove; i++)
            {
                Navigation.RemovePage(Navigation.NavigationStack[firstPopRemovalIndex]);
            }

            // Not awaited; this method returns before the pop animation ends.
            Navigation.PopAsync();
        }

        #endregion
    }
}
