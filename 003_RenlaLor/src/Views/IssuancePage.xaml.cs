/*
 * A Xamarin.Forms page that lists the serials held by its view model and lets the user add more by
 * hardware scanner, camera barcode page or typed entry, then confirm them. The constructor stores
 * the view model and then builds the list header, row template and buttons in code, choosing the
 * layout from the global operation mode. Typed serials, camera results and hardware scanner data
 * all pass through ScanBarcode, which trims the text and calls the view model's SearchSerial.
 * OnAppearing and OnDisappearing work as a pair: with RFID login they call UpdateIn and UpdateOut,
 * otherwise they enable and disable the resolved scanner and attach and detach its handlers.
 */
using Acr.UserDialogs;
using JsonDataClass;
using RenlaLor.Data;
using RenlaLor.Models;
using RenlaLor.Services;
using RenlaLor.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views

{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IssuancePage : ContentPage
    {
        /// <summary>
        /// The same object that becomes BindingContext; the handlers call it directly rather than
        /// going through bindings.
        /// </summary>
        IssuanceViewModel _viewModel;
        /// <summary>
        /// Set once in the constructor to UserDialogs.Instance; Query_Clicked uses it to show a
        /// loading overlay.
        /// </summary>
        protected IUserDialogs _Dialogs { get; }
        /// <summary>
        /// Alternation flag for Cell_OnAppearing. It starts false, so the first cell to appear gets
        /// the transparent background.
        /// </summary>
        private bool _isRowEven;
        /// <summary>
        /// The last tapped cell and the background it had before the blue highlight, so the next
        /// tap can restore it.
        /// </summary>
        private ViewCell _previousCell;
        private Color _previousColor;

        /// <summary>
        /// Wraps the serial list, order numbers and details in a new IssuanceViewModel and passes
        /// it to the protected constructor.
        /// </summary>
        public IssuancePage(List<JsonItemSerial> serialList, List<string> orderNos, JsonMobileIssuanceDetails details)
            : this(new IssuanceViewModel(serialList, orderNos, details))
        {
        }

        /// <summary>
        /// Receiving and picking show their serials on this page with a view model of their own.
        /// </summary>
        protected IssuancePage(IssuanceViewModel viewModel)
        {
            // Must run first, because SetDynamicView writes to SerialListView and Issuance_Layout,
            // which come from the XAML.
            InitializeComponent();

            _Dialogs = UserDialogs.Instance;
            _isRowEven = false;

            // The view model is stored before SetDynamicView runs, so the buttons it creates act
            // on a page whose view model is already set.
            BindingContext = _viewModel = viewModel;
            SetDynamicView();
        }

        /// <summary>
        /// Each call replaces the list's header and item template but appends another set of
        /// buttons to Issuance_Layout.
        /// </summary>
        public void SetDynamicView()
        {
            // The operation mode is read only once, when the page is built. The print modes get a
            // four-column list with a checkbox column and a single Confirm button. Other modes get
            // three columns plus Key In, Confirm and Clear.
            if(GlobalVariables.OpMode == OperationMode.IssuancePrint || GlobalVariables.OpMode == OperationMode.Print)
            {
                Grid HeaderLayout;
                // Print-mode header with four equal columns: select-all checkbox, serial, SKU and
                // quantity.
                HeaderLayout = new Grid
                {
                    Style = Application.Current.Resources["GridStyle"] as Style,                   
                    RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star}
                },
                    ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star},
                    new ColumnDefinition { Width = GridLength.Star},
                    new ColumnDefinition { Width = GridLength.Star},
                    new ColumnDefinition { Width = GridLength.Star},
                }
                };
                // Placed in column 0 of the header, above the checkbox column of the rows.
                var SelectAll = new CheckBox
                {
                    Style = Application.Current.Resources["WhiteCheck"] as Style
                };
                var LabelSerial = new Label
                {
                    Style = Application.Current.Resources["SerialLabel"] as Style
                };
                var LabelSKU = new Label
                {
                    Style = Application.Current.Resources["SkuLabel"] as Style
                };
                var LabelQty = new Label
                {
                    Style = Application.Current.Resources["QtyLabel"] as Style
                };

                HeaderLayout.Children.Add(SelectAll, 0, 0);

                HeaderLayout.Children.Add(LabelSerial, 1, 0);
                HeaderLayout.Children.Add(LabelSKU, 2, 0);
                HeaderLayout.Children.Add(LabelQty, 3, 0);

                // The factory runs for each cell the list creates, so every row gets its own
                // controls, and the bindings resolve against that row's item.
                var serialDataTemplate = new DataTemplate(() =>
                {
                    var serialLayout = new Grid
                    {
                        Padding = new Thickness(10),
                        RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Star}
                    },          
                    };

                    serialLayout.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
                    serialLayout.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
                    serialLayout.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
                    serialLayout.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });

                    var isCheck = new CheckBox
                    {
                        Style = Application.Current.Resources["NormalCheck"] as Style
                    };

                    var serialLabel = new Label
                    {
                        Style = Application.Current.Resources["BlackLabel"] as Style
                    };
                    var skuLabel = new Label
                    {
                        Style = Application.Current.Resources["BlackLabel"] as Style
                    };
                    var qtyLabel = new Label
                    {
                        Style = Application.Current.Resources["BlackLabel"] as Style
                    };
                    // CheckBox.IsChecked binds two-way by default, so tapping a row's box writes
                    // RowCheck on the item. SelectAll_Clicked sets the same property from code.
                    isCheck.SetBinding(CheckBox.IsCheckedProperty, "RowCheck");
                    serialLabel.SetBinding(Label.TextProperty, "RegradedSerialNo");
                    skuLabel.SetBinding(Label.TextProperty, "RegradedItemMasterCode");
                    qtyLabel.SetBinding(Label.TextProperty, "Qty");

                    serialLayout.Children.Add(isCheck, 0, 0);
                    serialLayout.Children.Add(serialLabel, 1, 0);
                    serialLayout.Children.Add(skuLabel, 2, 0);
                    serialLayout.Children.Add(qtyLabel, 3, 0);
                    return new ViewCell { View = serialLayout };
                });

                SerialListView.Header = HeaderLayout;
                SerialListView.ItemTemplate = serialDataTemplate;

                // Fires on every change of the header box, ticking or unticking all rows at once.
                SelectAll.CheckedChanged += SelectAll_Clicked;

                var confirmBtn = new Button
                {
                    Text = "Confirm",
                    Style = Application.Current.Resources["RedBtnStyle"] as Style
                };

                // Print modes get only this button; there is no Key In or Clear here.
                confirmBtn.Clicked += Confirm_Clicked;
                Issuance_Layout.Children.Add(confirmBtn);

            }
            else
            {
                Grid HeaderLayout;
                // Non-print header with three equal columns: serial, SKU and quantity, with no
                // checkbox.
                HeaderLayout = new Grid
                {
                    Style = Application.Current.Resources["GridStyle"] as Style,
                    RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star}
                },
                    ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star},
                    new ColumnDefinition { Width = GridLength.Star},
                    new ColumnDefinition { Width = GridLength.Star}
                }
                };

                var LabelSerial = new Label
                {
                    Style = Application.Current.Resources["SerialLabel"] as Style
                };
                var LabelSKU = new Label
                {
                    Style = Application.Current.Resources["SkuLabel"] as Style
                };
                var LabelQty = new Label
                {
                    Style = Application.Current.Resources["QtyLabel"] as Style
                };

                HeaderLayout.Children.Add(LabelSerial, 0, 0);
                HeaderLayout.Children.Add(LabelSKU, 1, 0);
                HeaderLayout.Children.Add(LabelQty, 2, 0);

                // The row template matches the three-column header, binding the same three item
                // properties without RowCheck.
                var serialDataTemplate = new DataTemplate(() =>
                {
                    var serialLayout = new Grid
                    {
                        Padding = new Thickness(10),
                        RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Star}
                    },
                    };

                    serialLayout.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
                    serialLayout.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
                    serialLayout.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });

                    var serialLabel = new Label
                    {
                        Style = Application.Current.Resources["BlackLabel"] as Style
                    };
                    var skuLabel = new Label
                    {
                        Style = Application.Current.Resources["BlackLabel"] as Style
                    };
                    var qtyLabel = new Label
                    {
                        Style = Application.Current.Resources["BlackLabel"] as Style
                    };

                    serialLabel.SetBinding(Label.TextProperty, "RegradedSerialNo");
                    skuLabel.SetBinding(Label.TextProperty, "RegradedItemMasterCode");
                    qtyLabel.SetBinding(Label.TextProperty, "Qty");

                    serialLayout.Children.Add(serialLabel, 0, 0);
                    serialLayout.Children.Add(skuLabel, 1, 0);
                    serialLayout.Children.Add(qtyLabel, 2, 0);
                    return new ViewCell { View = serialLayout };
                });

                SerialListView.Header = HeaderLayout;
                SerialListView.ItemTemplate = serialDataTemplate;

                // Two auto-height rows over two equal columns. Key In spans the top row, and
                // Confirm and Clear share the bottom row.
                var newLayout = new Grid
                {
                    RowDefinitions =
                {
                    new RowDefinition {Height = GridLength.Auto},
                    new RowDefinition { Height = GridLength.Auto}
                },
                    ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                }
                };
                var keyInBtn = new Button
                {
                    Text = "Key In",
                    Style = Application.Current.Resources["RedBtnStyle"] as Style
                };
                // The lambdas only forward to the named handlers, the same ones the print branch
                // attaches directly.
                keyInBtn.Clicked += (sender, args) => KeyIn_Clicked(sender, args);
                var confirmBtn = new Button
                {
                    Text = "Confirm",
                    Style = Application.Current.Resources["RedBtnStyle"] as Style
                };
                confirmBtn.Clicked += (sender, args) => Confirm_Clicked(sender, args);
                var ClearBtn = new Button
                {
                    Text = "Clear",
                    Style = Application.Current.Resources["GreyBtnStyle"] as Style
                };
                ClearBtn.Clicked += (sender, args) => Clear_Clicked(sender, args);

                // Row and span are set as attached properties before the button is added without a
                // position, so it stays in row 0, column 0, spanning both columns.
                Grid.SetRow(keyInBtn, 0);
                Grid.SetColumnSpan(keyInBtn, 2);

                newLayout.Children.Add(keyInBtn);

                newLayout.Children.Add(confirmBtn, 0, 1);
                newLayout.Children.Add(ClearBtn, 1, 1);
               
                Issuance_Layout.Children.Add(newLayout);
            }
        }

        public void SetButtonGrid()
        {
            
        }

        /// <summary>
        /// The page is disabled while the list page is pushed or the alert is shown. The list page
        /// is opened only when ScannedSerials has entries.
        /// </summary>
        private async void ViewScan_Clicked(object sender, EventArgs e)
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

        /// <summary>
        /// Both branches do the same thing with the checkbox's new value: they set AllSelected and
        /// then copy the value onto RowCheck of every item in AllSerials.
        /// </summary>
        private async void SelectAll_Clicked(object sender, CheckedChangedEventArgs e)
        {
            if (e.Value)
            {
                _viewModel.AllSelected = true;
                foreach (var item in _viewModel.AllSerials)
                {
                    item.RowCheck = true;
                }
            }
            else
            {
                _viewModel.AllSelected = false;
                foreach (var item in _viewModel.AllSerials)
                {
                    item.RowCheck = false;
                }
            }
        }

        private async void Confirm_Clicked(object sender, EventArgs e)
        {
            // Disabling the page blocks a second tap while the print or upload is still awaited;
            // it is turned back on afterwards in both modes.
            IsEnabled = false;
            // In the print modes Confirm prints the selected labels and leaves the page open for more
            // printing. In other modes the page closes only when UploadData returns true, so a
            // failed upload leaves the serials on screen.
            if (GlobalVariables.OpMode == OperationMode.IssuancePrint || GlobalVariables.OpMode == OperationMode.Print)
            {
                // On failure the printer's own Message is shown to the user as the alert text.
                PrinterResponse printerResponse = await _viewModel.Print();
                if (printerResponse.Success)
                    await DisplayAlert("Success", "Selected labels successfully printed", "OK");
                else
                    await DisplayAlert("Error", printerResponse.Message, "OK");
            }
            else if(await _viewModel.UploadData())
            {
                await Navigation.PopAsync();
            }
            IsEnabled = true;
        }

        private async void KeyIn_Clicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            // DisplayPromptAsync returns null when the prompt is cancelled, so the check below
            // skips both a cancelled prompt and empty input.
            string serial = await DisplayPromptAsync("Serial Input", "Please input serial number");
            if (!string.IsNullOrEmpty(serial))
                ScanBarcode(serial);
            IsEnabled = true;
        }

        /// <summary>
        /// Queries only when TempTags holds at least one tag, otherwise it shows an alert. Any
        /// exception from the query is caught and its message is shown before the page is enabled
        /// again.
        /// </summary>
        private async void Query_Clicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            try
            {
                if (_viewModel.TempTags.Count != 0)
                {
                    using (var dialog = _Dialogs.Loading("Query data from server...", null, null, true))
                    {
                        // The query runs on a thread-pool task so the loading overlay can draw.
                        // The task is awaited inside the using block, so the overlay stays until
                        // the query ends or throws.
                        await System.Threading.Tasks.Task.Run(async () =>
                        {
                            await _viewModel.QueryTagAsync();
                        });
                    }
                }
                else
                {
                    await DisplayAlert("Error", "No tags has been scanned" , "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
            IsEnabled = true;
        }
        /// <summary>
        /// The page stays disabled until the view model's ClearData finishes.
        /// </summary>
        private async void Clear_Clicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            await _viewModel.ClearData();
            IsEnabled = true;
        }

        /// <summary>
        /// Opens the camera scanner page and waits for PageClosedTask, so the collected TagIds are
        /// handled only after that page has closed, in the order they were collected.
        /// </summary>
        private async void BarcodeScan_Clicked(object sender, EventArgs e)
        {
            ZxingScannerPage scanPage = new ZxingScannerPage();
            await Navigation.PushAsync(scanPage);
            await scanPage.PageClosedTask;

            foreach (string tag in scanPage.TagIds)
            {
                ScanBarcode(tag);
            }
        }

        /// <summary>
        /// Leading and trailing whitespace is removed before the search, so a value such as "
        /// ABC123\r\n" is searched as "ABC123".
        /// </summary>
        private async void ScanBarcode(string barcode)
        {
            _viewModel.SearchSerial(barcode.Trim());
        }

        /// <summary>
        /// Hardware scanner callback: it copies the scanned data and barcode type into a Barcode,
        /// writes the data to the console and passes only the data to ScanBarcode.
        /// </summary>
        private void ScannedDataCollected(object sender, StatusEventArgs a_status)
        {

            Barcode newBarcode = new Barcode();
            newBarcode.Data = a_status.Data;
            newBarcode.Type = a_status.BarcodeType;
            Console.WriteLine(newBarcode.Data);
            ScanBarcode(newBarcode.Data);
        }

        /// <summary>
        /// Attached in OnAppearing and detached in OnDisappearing; status messages are otherwise
        /// ignored.
        /// </summary>
        private void ScannedStatusChanged(object sender, string a_message)
        {

        }

        /// <summary>
        /// Gives alternating backgrounds by order of appearance, not by item position. Three new
        /// cells in a row get Transparent, LightGray and then Transparent.
        /// </summary>
        private void Cell_OnAppearing(object sender, EventArgs e)
        {
            var cell = (ViewCell)sender;
            if (cell.View != null)
            {
                // A cell whose background is no longer default(Color) keeps its color, so a cell
                // that was already colored or highlighted is not repainted.
                if (cell.View.BackgroundColor == default(Color))
                {
                    if (_isRowEven)
                    {
                        cell.View.BackgroundColor = Color.LightGray;
                    }
                    else
                    {
                        cell.View.BackgroundColor = Color.Transparent;
                    }
                }
            }
            // The flag flips on every call, even for cells that were skipped above, so skipped
            // cells still shift the pattern.
            _isRowEven = !_isRowEven;
        }

        /// <summary>
        /// Restores the previous cell's saved color before highlighting the new one. Tapping the
        /// same cell twice restores its original color, saves that color again and highlights it
        /// again, so the cell stays blue.
        /// </summary>
        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (_previousCell != null)
            {

                _previousCell.View.BackgroundColor = _previousColor;
            }

            var viewCell = (ViewCell)sender;
            if (viewCell.View != null)
            {
                _previousColor = viewCell.View.BackgroundColor;
                _previousCell = viewCell;
                // If the tapped cell has no View, the previous cell is still restored, but it
                // remains _previousCell.
                viewCell.View.BackgroundColor = Color.FromHex("#007BFF");
            }

        }
        /// <summary>
        /// Runs on every appearance, including a return from ItemListPage or the camera scanner
        /// page, and is matched by OnDisappearing.
        /// </summary>
        protected override void OnAppearing()
        {
            if (GlobalVariables.LoginAuth.IsRFID)
            {
               
                _viewModel.UpdateIn();
            }
            else
            {
                // The scanner is resolved from the FreshMvvm container each time rather than kept
                // in a field, and it is enabled before its handlers and config are set.
                IScanner scanner = FreshMvvm.FreshIOC.Container.Resolve<IScanner>();
                scanner.Enable();
                scanner.OnScanDataCollected += ScannedDataCollected;
                scanner.OnStatusChanged += ScannedStatusChanged;

                // A fresh config is made on each appearance. Only the two UPC-E flags are set, and
                // they are turned off; the rest keep ZebraScannerConfig's defaults.
                ZebraScannerConfig zebraScannerConfig = new ZebraScannerConfig();
                zebraScannerConfig.IsUPCE0 = false;
                zebraScannerConfig.IsUPCE1 = false;

                scanner.SetConfig(zebraScannerConfig);

            }
            base.OnAppearing();
        }

        /// <summary>
        /// Undoes OnAppearing: with RFID login it calls UpdateOut, otherwise it disables the
        /// scanner and removes its handlers, but only if the container returned a scanner.
        /// </summary>
        protected override void OnDisappearing()
        {
            if (GlobalVariables.LoginAuth.IsRFID)
            {

                _viewModel.UpdateOut();
            }
            else
            {
                IScanner scanner = FreshMvvm.FreshIOC.Container.Resolve<IScanner>();

                if (scanner != null)
                {
                    scanner.Disable();

                    // If the container hands back the same scanner each time, removing these
                    // handlers stops a scan being handled once more for every earlier appearance
                    // of the page.
                    scanner.OnScanDataCollected -= ScannedDataCollected;
                    scanner.OnStatusChanged -= ScannedStatusChanged;
                }
            }
            base.OnDisappearing();
        }
    }
}
