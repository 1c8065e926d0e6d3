/*
 * Shows the lines of one or more orders in a list with a check box on each row, then sends the
 * chosen lines to receiving or picking based on the global operation mode. Both constructors build
 * an OrderDetailsViewModel, make it the binding context, and call SetDynamicView to build the list
 * header and row template in code. Row check boxes and the header select-all box keep each other
 * in step through two handlers and the SelectAll guard flag. Confirm and item taps fetch serials
 * through SyncService behind a loading dialog, then push ReceivingPage or PickingPage. When the
 * page reappears after a post, the view model is refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using JsonDataClass;
using RenlaLor.CustomRenderer;
using RenlaLor.Data;
using RenlaLor.Models;
using RenlaLor.Services;
using RenlaLor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderDetailsPage : ContentPage
    {
        OrderDetailsViewModel _viewModel;
        /// <summary>
        /// The cell that is highlighted now and the background it had before. ViewCell_Tapped puts
        /// that background back before it highlights another cell, so only one cell is highlighted
        /// at a time.
        /// </summary>
        ViewCell _previousCell;
        Color _previousColor;
        /// <summary>
        /// Parity toggle for the alternating row colours. It flips once for every cell that
        /// appears, so its value depends on the order in which cells appear.
        /// </summary>
        bool _isRowEven;
        /// <summary>
        /// Guard flag that is true while SelectAll_Clicked sets every row. While it is set,
        /// CheckBox_CheckChanged does not recompute the header box for each row change.
        /// </summary>
        bool SelectAll;
        /// <summary>
        /// Header check box created in SetDynamicView. CheckBox_CheckChanged reads and sets it, so
        /// SetDynamicView must run before any row can change.
        /// </summary>
        CheckBox SelectAll_CheckBox;
        protected IUserDialogs _Dialogs { get; }

        /// <summary>
        /// Builds the page for several orders. The view model keeps the list of order numbers,
        /// which the receiving requests use.
        /// </summary>
        public OrderDetailsPage(List<string> orderNos, List<JsonItemOrderDetails> orderList)
        {
            InitializeComponent();
            _Dialogs = UserDialogs.Instance;
            BindingContext = _viewModel = new OrderDetailsViewModel(orderNos, orderList);
            SetDynamicView();
        }
        /// <summary>
        /// Builds the page for a single order. The picking and pairing paths read the view model's
        /// single order number.
        /// </summary>
        public OrderDetailsPage(string orderNo, List<JsonItemOrderDetails> orderList)
        {
            InitializeComponent();
            _Dialogs = UserDialogs.Instance;
            BindingContext = _viewModel = new OrderDetailsViewModel(orderNo, orderList);
            SetDynamicView();
        }
        /// <summary>
        /// Builds the header and the row template in code instead of XAML. Each has four equal star
        /// columns in the same order: check box, SKU, description, quantity. Header styles come
        /// from application resources, and a missing key gives a null style.
        /// </summary>
        public void SetDynamicView()
        {
            Grid header = new Grid {Style = Application.Current.Resources["GridStyle"] as Style}; 
            header.RowDefinitions.Add(new RowDefinition{ Height = GridLength.Auto });
            header.ColumnDefinitions.Add(new ColumnDefinition{Width = GridLength.Star});
            header.ColumnDefinitions.Add(new ColumnDefinition{Width = GridLength.Star});
            header.ColumnDefinitions.Add(new ColumnDefinition{Width = GridLength.Star});
            header.ColumnDefinitions.Add(new ColumnDefinition{Width = GridLength.Star});

            SelectAll_CheckBox = new CheckBox { Style = Application.Current.Resources["WhiteCheck"] as Style };
            // Wired here so that the header box drives every row. CheckBox_CheckChanged takes this
            // handler off for a moment when it sets the box from the row states.
            SelectAll_CheckBox.CheckedChanged += SelectAll_Clicked;
            Label sku= new Label { Style = Application.Current.Resources["SkuLabel"] as Style};
            Label desc= new Label { Style = Application.Current.Resources["WhiteLabel"] as Style, Text = "Description" };
            Label qty = new Label { Style = Application.Current.Resources["QtyLabel"] as Style};
            Label loc = new Label { Style = Application.Current.Resources["WhiteLabel"] as Style, Text = "Location" };

            header.Children.Add(SelectAll_CheckBox, 0, 0);
            header.Children.Add(sku, 1, 0);
            header.Children.Add(desc, 2, 0);
            header.Children.Add(qty, 3, 0);
            MultiOrderDetailsListView.Header = header;

            // The template runs once for each cell the list creates. Each row check box is two-way
            // bound to the item's RowCheck and also reports changes so that the header box can
            // update.
            DataTemplate dailyDataDataTemplate = new DataTemplate (() =>
                {
                    Grid grid = new Grid {Padding = 10};
                    grid.RowDefinitions.Add(new RowDefinition{Height = GridLength.Auto});
                    grid.ColumnDefinitions.Add(new ColumnDefinition{Width = GridLength.Star});
                    grid.ColumnDefinitions.Add(new ColumnDefinition{Width = GridLength.Star});
                    grid.ColumnDefinitions.Add(new ColumnDefinition{Width = GridLength.Star});
                    grid.ColumnDefinitions.Add(new ColumnDefinition{Width = GridLength.Star});

                    CheckBox check = new CheckBox { Style = Application.Current.Resources["NormalCheck"] as Style };
                    Label sku = new Label { Style = Application.Current.Resources["BlackLabel"] as Style };
                    Label desc = new Label { Style = Application.Current.Resources["BlackLabel"] as Style };
                    Label qty = new Label { Style = Application.Current.Resources["BlackLabel"] as Style };

                    check.SetBinding(CheckBox.IsCheckedProperty, "RowCheck");
                    check.CheckedChanged += CheckBox_CheckChanged;

                    sku.SetBinding(Label.TextProperty, "ItemMasterCode");
                    desc.SetBinding(Label.TextProperty, "Description");
                    qty.SetBinding(Label.TextProperty, "OrderQty");

                    grid.Children.Add(check,0,0);
                    grid.Children.Add(sku,1,0);
                    grid.Children.Add(desc,2,0);
                    grid.Children.Add(qty,3,0);

                    ViewCell cell = new ViewCell {View=grid};
                    return cell;
                }
            );
            MultiOrderDetailsListView.ItemTemplate = dailyDataDataTemplate;

        }
        /// <summary>
        /// Sends only the checked rows onward. Receiving and Print ask for serials for all order
        /// numbers and the checked lines. Picking asks for serials for the single order. Other
        /// modes do nothing. Any exception is shown as an alert and not thrown.
        /// </summary>
        async void Confirm_Clicked(object sender, EventArgs e)
        {
            try
            {
                // With no row checked, no request is made and an alert is shown.
                if (_viewModel.Details.Any(x => x.RowCheck))
                {
                    if (GlobalVariables.OpMode == OperationMode.Receiving || GlobalVariables.OpMode == OperationMode.Print)
                    {
                        JsonItemSerialResponse resp = new JsonItemSerialResponse();
                        // The request runs on a worker thread with the loading dialog shown. The
                        // dialog closes when the using block ends, after the awaited call returns.
                        await Task.Run(async ()=> {
                            using (_Dialogs.Loading("Fetching receiving serials..."))
                            resp =  await SyncService.GetMultiReceivingOrderSerialsByCode(_viewModel.OrderNos, _viewModel.Details.Where(x => x.RowCheck).ToList());
                        });
                        if (resp.Success)
                        {
                            await Navigation.PushAsync(new ReceivingPage(resp.SerialNos, _viewModel.OrderNos, _viewModel.Details.Where(x => x.RowCheck).ToList()));
                        }
                        else
                        {
                            await DisplayAlert("Error", resp.Message, "OK");
                        }
                    }
                    else if (GlobalVariables.OpMode == OperationMode.Picking)
                    {
                        JsonItemSerialResponse serialResponse = new JsonItemSerialResponse();
                        await Task.Run(async () =>
                        {
                            using (_Dialogs.Loading("Fetching receiving orders..."))
                                serialResponse = await SyncService.GetPickingOrderSerialsBySku(_viewModel.OrderNo, _viewModel.Details.Where(x => x.RowCheck).ToList());
                        });
                        // For picking, an empty serial list does not stop the flow. The else
                        // branch opens PickingPage with the checked lines alone, so the user can
                        // still pick without serials.
                        if (serialResponse.Success && serialResponse.SerialNos.Count > 0)
                        {
                            await Navigation.PushAsync(new PickingPage(serialResponse.SerialNos, _viewModel.Details.Where(x => x.RowCheck).ToList(), _viewModel.OrderNo));
                        }
                        else
                        {
                            await Navigation.PushAsync(new PickingPage(_viewModel.Details.Where(x => x.RowCheck).ToList(), _viewModel.OrderNo));
                        }
                    }
                }
                else
                {
                    await DisplayAlert("Error", "No orders has been selected", "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
            return;
        }
        /// <summary>
        /// Keeps the header box in step with the rows. It is checked only when no row is unchecked.
        /// For example, three rows with two checked leave it unchecked, and checking the third sets
        /// it checked.
        /// </summary>
        private void CheckBox_CheckChanged(object sender, CheckedChangedEventArgs e)
        {
            // Skipped during a select-all pass, which already sets the header and would otherwise
            // recompute it once for every row.
            if (!SelectAll)
            {
                // Takes SelectAll_Clicked off first, so that setting IsChecked here does not start
                // a select-all or clear-all pass over every row.
                SelectAll_CheckBox.CheckedChanged -= SelectAll_Clicked;
                if (_viewModel.Details.Any(x => !x.RowCheck))
                {
                    SelectAll_CheckBox.IsChecked = false;
                }
                else
                {
                    SelectAll_CheckBox.IsChecked = true;
                }
                SelectAll_CheckBox.CheckedChanged += SelectAll_Clicked;
            }
        }
        /// <summary>
        /// Sets every row's RowCheck and the view model's AllSelected to match the header box.
        /// SelectAll is raised for the whole loop so that the row handlers fired by each change
        /// return at once.
        /// </summary>
        private void SelectAll_Clicked(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                SelectAll = true;
                if (e.Value)
                {
                    _viewModel.AllSelected = true;
                    foreach (var detail in _viewModel.Details)
                    {
                        detail.RowCheck = true;
                    }
                }
                else
                {
                    _viewModel.AllSelected = false;
                    foreach (var detail in _viewModel.Details)
                    {
                        detail.RowCheck = false;
                    }
                }
                SelectAll = false;
            }
            catch (Exception)
            {
                SelectAll = false;
            }
        }
        /// <summary>
        /// Opens work for only the tapped line's SKU, by matching details on ItemMasterCode. The
        /// page is disabled until the work ends so that repeat taps cannot push pages twice.
        /// IsEnabled is set back after the catch, so it is restored even when an error alert is
        /// shown.
        /// </summary>
        async void Item_Tapped(object sender, ItemTappedEventArgs args)
        {
            IsEnabled = false;
            try
            {
                var detail = args.Item as JsonItemOrderDetails;
                if (GlobalVariables.OpMode == OperationMode.Receiving || GlobalVariables.OpMode == OperationMode.Print)
                {
                    JsonItemSerialResponse resp = new JsonItemSerialResponse();
                    using (_Dialogs.Loading("Fetching receiving serials..."))
                        await Task.Run(async () => resp = await SyncService.GetMultiReceivingOrderSerialsByCode(_viewModel.OrderNos, _viewModel.Details.Where(x => x.ItemMasterCode == detail.ItemMasterCode).ToList()));
                    if (resp.Success)
                    {
                        await Navigation.PushAsync(new ReceivingPage(resp.SerialNos, _viewModel.OrderNos, _viewModel.Details.Where(x => x.ItemMasterCode == detail.ItemMasterCode).ToList()));
                    }
                    else
                    {
                        await DisplayAlert("Error", resp.Message, "OK");
                    }
                }
                else if (GlobalVariables.OpMode == OperationMode.Picking || GlobalVariables.OpMode == OperationMode.TransferPicking)
                {
                    JsonItemSerialResponse serialResponse = new JsonItemSerialResponse();
                    using (_Dialogs.Loading("Fetching picking serials..."))
                        await Task.Run(async () => serialResponse = await SyncService.GetPickingOrderSerialsBySku(_viewModel.OrderNo, _viewModel.Details.Where(x => x.ItemMasterCode == detail.ItemMasterCode).ToList()));

                    // If no serials come back, picking details for the SKU are fetched next, and
                    // PickingPage opens with those details.
                    if (serialResponse.Success && serialResponse.SerialNos.Count > 0)
                    {
                        await Navigation.PushAsync(new PickingPage(serialResponse.SerialNos, _viewModel.Details.Where(x => x.ItemMasterCode == detail.ItemMasterCode).ToList(), _viewModel.OrderNo));
                    }
                    else
                    {
                        JsonItemOrderDetailsResponse resp = new JsonItemOrderDetailsResponse();
                        using (_Dialogs.Loading("Fetching picking details..."))
                            await Task.Run(async () => resp = await SyncService.GetPickingOrderDetailsBySku(_viewModel.OrderNo, _viewModel.Details.Where(x => x.ItemMasterCode == detail.ItemMasterCode).ToList()));
                        if (resp.Success)
                        {
                            await Navigation.PushAsync(new PickingPage(resp.Details, _viewModel.OrderNo));
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Error", resp.Message, "OK");
                        }
                    }
                }
                else if (GlobalVariables.OpMode == OperationMode.Pairing)
                {
                    var item = args.Item as JsonItemOrderDetails;
                    await Navigation.PushAsync(new ReceivingPage(_viewModel.OrderNo, item));
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
            IsEnabled = true;
        }
        /// <summary>
        /// Asks the view model to reload. A false result closes this page, returning to the
        /// previous one.
        /// </summary>
        private async void RefreshData()
        {
            var process = await _viewModel.RefreshData();
            if (!process)
            {
                await Navigation.PopAsync();
            }
        }
        /// <summary>
        /// Gives rows alternating backgrounds. For example, starting with the flag false, the first
        /// cell gets Transparent and the second LightGray. A cell that already has a colour, such
        /// as a highlighted one, keeps it, but the flag still flips.
        /// </summary>
        void Cell_OnAppearing(object sender, EventArgs e)
        {
            var cell = (ViewCell)sender;
            if (cell.View != null)
            {
                if(cell.View.BackgroundColor == default(Color))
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
            _isRowEven = !_isRowEven;
        }
        /// <summary>
        /// Highlights the tapped cell. The GoodReceive, GoodTransfer, GoodReturn and DiscMode modes
        /// use white, and every other mode uses blue. In both branches the old cell gets back its
        /// saved colour first, then the new cell's colour is saved before it is overwritten.
        /// </summary>
        void ViewCell_Tapped(object sender, EventArgs e)
        {
            var cell = (ViewCell)sender;
            if(GlobalVariables.OpMode == OperationMode.GoodReceive || GlobalVariables.OpMode == OperationMode.GoodTransfer || GlobalVariables.OpMode == OperationMode.GoodReturn || GlobalVariables.OpMode == OperationMode.DiscMode)
            {
                if (_previousCell != null)
                {
                    _previousCell.View.BackgroundColor = _previousColor;
                }
                if (cell.View != null)
                {
                    _previousColor = cell.View.BackgroundColor;
                    _previousCell = cell;
                    cell.View.BackgroundColor = Color.FromHex("#FFFFFF");
                }
            }
            else
            {
                if (_previousCell != null)
                {
                    _previousCell.View.BackgroundColor = _previousColor;
                }
                if (cell.View != null)
                {
                    _previousColor = cell.View.BackgroundColor;
                    _previousCell = cell;
                    cell.View.BackgroundColor = Color.FromHex("#007BFF");
                }
            }
        }
        /// <summary>
        /// Reloads only when GlobalVariables.IsPosted is set, for example on return from a page
        /// that posted data. RefreshData is not awaited, so OnAppearing returns before the reload
        /// ends.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (GlobalVariables.IsPosted)
            {
                RefreshData();
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
