/*
 * Looks up a serial number and shows its status, warehouse, item and transaction history in a
 * popup. A lookup starts from one of three places: the constructor that takes a serial calls
 * SyncService.QuerySerial synchronously, while a Confirm tap and scanner data call
 * QuerySerialAsync under a loading dialog. Each lookup either fills the detail section and
 * transaction list, or hides the detail and shows the no-result label. An Unauthorized reply from
 * a tap or scan is the exception: it opens an error popup that can send the user back to login.
 * Barcode input comes from the view model on Bluetooth transport and from a resolved IScanner
 * otherwise. The scanner subscription is added in OnAppearing, removed in OnDisappearing, and
 * paused while the entry has focus. Callers await PagePopupTask, which OnDisappearing completes
 * with true.
 */
using Acr.UserDialogs;
using FreshMvvm;
using JsonDataClass.HHT;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.Services;
using RenlaLor.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Com.Zebra.Rfid.Api3;
using System.Timers;
using Plugin.Connectivity;
using RenlaLor.CustomRenderer;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SerialQueryPopupPage : PopupPage
    {
        /// <summary>
        /// Backs PagePopupTask. SetResult can complete it only once, so the page must reach
        /// SetPopupResult at most once per instance.
        /// </summary>
        TaskCompletionSource<bool> _taskCompletionSource;
        protected IUserDialogs _Dialogs { get; }
        /// <summary>
        /// Both colour keys are read through the resource indexer while the page is built, so
        /// "SuccessLabel" and "DangerLabel" must exist in the application resources by then.
        /// </summary>
        readonly Color activeColor = (Color)Application.Current.Resources["SuccessLabel"];
        readonly Color inActiveColor = (Color)Application.Current.Resources["DangerLabel"];

        /// <summary>
        /// Compared with ENUM_TRANSPORT.Bluetooth.ToString() in OnAppearing and OnDisappearing to
        /// pick between the view model and the IScanner service for barcode input.
        /// </summary>
        string _transportType;
        /// <summary>
        /// Used here only for UpdateBarcodeIn and UpdateBarcodeOut when the transport is Bluetooth.
        /// </summary>
        TC20BaseViewModel _viewModel;

        /// <summary>
        /// Repeating one-second timer whose Elapsed handler is CheckConnectivityTimerEvent.
        /// </summary>
        System.Timers.Timer checkConnectivityTimer;

        /// <summary>
        /// Leaves the entry empty and runs no query, so the labels keep the visibility set in XAML
        /// until the user confirms or scans.
        /// </summary>
        public SerialQueryPopupPage(string transportType, TC20BaseViewModel viewModel)
        {
            InitializeComponent();
            _Dialogs = UserDialogs.Instance;

            _taskCompletionSource = new TaskCompletionSource<bool>();
            _transportType = transportType;
            _viewModel = viewModel;

            // An interval of 1000 ms with AutoReset true means that, once started, Elapsed fires
            // every second rather than once.
            checkConnectivityTimer = new System.Timers.Timer(1000);
            checkConnectivityTimer.AutoReset = true;
            checkConnectivityTimer.Elapsed += new ElapsedEventHandler(CheckConnectivityTimerEvent);
        }

        /// <summary>
        /// Pre-fills the entry with the given serial and queries it straight away inside the
        /// constructor. Because QuerySerial is synchronous, creating the page waits until the
        /// lookup returns.
        /// </summary>
        public SerialQueryPopupPage(string serial, string transportType, TC20BaseViewModel viewModel)
        {
            InitializeComponent();
            _Dialogs = UserDialogs.Instance;

            _taskCompletionSource = new TaskCompletionSource<bool>();
            _transportType = transportType;
            _viewModel = viewModel;

            UserEntry.Text = serial;

            checkConnectivityTimer = new System.Timers.Timer(1000);
            checkConnectivityTimer.AutoReset = true;
            checkConnectivityTimer.Elapsed += new ElapsedEventHandler(CheckConnectivityTimerEvent);

            // While offline the constructor shows the no-result label, not the no-network label,
            // and binds an empty list so no stale rows are shown.
            if (!CrossConnectivity.Current.IsConnected)
            {
                ItemDetailSection.IsVisible = false;
                EmptyListLabel.IsVisible = false;
                NoNetworkLabel.IsVisible = false;
                NoResultLabel.IsVisible = true;

                serialTransactionList.ItemsSource = new FasterObservableCollection<JsonSerialTran>();
            }
            else
            {
                // A null or empty serial is treated the same as a lookup that found nothing.
                if (!string.IsNullOrEmpty(UserEntry.Text))
                {
                    JsonSerialQueryResponse detailResult = new JsonSerialQueryResponse();
                    Application.Current.Resources.TryGetValue("LoadingText", out object loadText);

                    // This is the only lookup without a loading dialog; the tap and scan paths use
                    // QuerySerialAsync inside _Dialogs.Loading.
                    detailResult = SyncService.QuerySerial(UserEntry.Text);

                    // A reply counts as found only when Success is true and Detail is not null. A
                    // successful reply with a null Detail falls through to the no-result display.
                    if (detailResult.Success && detailResult.Detail != null)
                    {
                        ItemSerial.Text = detailResult.Detail.Serial;
                        // Starts from Active or Inactive. For an active serial, each later flag
                        // check overwrites the text, so the last true check wins. For example,
                        // IsReceived and IsIssued both true gives "Issued", and IsSold overrides
                        // everything before it.
                        ActiveStatus.Text = detailResult.Detail.IsActive ? "Active" : "Inactive";
                        if (detailResult.Detail.IsActive)
                        {
                            #region Serial Status Update
                            if (detailResult.Detail.IsReceived)
                            {
                                ActiveStatus.Text = "Received";
                            }
                            if (detailResult.Detail.IsPicked)
                            {
                                ActiveStatus.Text = "Picked";
                            }
                            if (detailResult.Detail.IsIssued)
                            {
                                ActiveStatus.Text = "Issued";
                            }
                            if (detailResult.Detail.IsTransferTransit)
                            {
                                ActiveStatus.Text = "In Transit";
                            }
                            // IsMissing together with IsTransferTransit replaces "In Transit" with
                            // "Missing In Transit". IsMissing without transit gives "Missing From
                            // Stock Take", and this order means the two missing texts can never
                            // both apply.
                            if (detailResult.Detail.IsTransferTransit && detailResult.Detail.IsMissing)
                            {
                                ActiveStatus.Text = "Missing In Transit";
                            }
                            if (!detailResult.Detail.IsTransferTransit && detailResult.Detail.IsMissing)
                            {
                                ActiveStatus.Text = "Missing From Stock Take";
                            }
                            if (detailResult.Detail.IsSold)
                            {
                                ActiveStatus.Text = "Mark Sold";
                            }
                            #endregion
                        }
                        else
                        {
                            // An inactive serial keeps "Inactive" unless IsWriteOff is set.
                            // Inactive serials ignore the other status flags.
                            if (detailResult.Detail.IsWriteOff)
                            {
                                ActiveStatus.Text = "Write Off";
                            }
                        }
                        // The colour depends only on IsActive, so every active status, including
                        // the missing ones, uses the success colour.
                        ActiveStatus.TextColor = detailResult.Detail.IsActive ? activeColor : inActiveColor;

                        ItemLocationCode.Text = detailResult.Detail.WarehouseCode;
                        ItemLocationDesc.Text = detailResult.Detail.WarehouseDesc;
                        // Joins the item code and unit code as "code (unit)"; for example, item
                        // ABC with unit PCS shows "ABC (PCS)".
                        ItemSkuCode.Text = $"{detailResult.Detail.ItemMasterCode} ({detailResult.Detail.ItemUomCode})";
                        ItemSkuDesc.Text = detailResult.Detail.ItemMasterDesc;

                        EmptyListLabel.IsVisible = false;
                        NoNetworkLabel.IsVisible = false;
                        NoResultLabel.IsVisible = false;
                        ItemDetailSection.IsVisible = true;

                        // A new collection is built from TranDetail on every lookup instead of
                        // changing the bound one, so the list view gets a fresh ItemsSource each
                        // time.
                        serialTransactionList.ItemsSource = new FasterObservableCollection<JsonSerialTran>(detailResult.TranDetail);
                    }
                    else
                    {
                        ItemDetailSection.IsVisible = false;
                        EmptyListLabel.IsVisible = false;
                        NoNetworkLabel.IsVisible = false;
                        NoResultLabel.IsVisible = true;

                        serialTransactionList.ItemsSource = new FasterObservableCollection<JsonSerialTran>();
                    }
                }
                else
                {
                    ItemDetailSection.IsVisible = false;
                    EmptyListLabel.IsVisible = false;
                    NoNetworkLabel.IsVisible = false;
                    NoResultLabel.IsVisible = true;

                    serialTransactionList.ItemsSource = new FasterObservableCollection<JsonSerialTran>();
                }
            }
        }

        /// <summary>
        /// Stops scan events while the entry has focus, so a scan cannot overwrite text the user is
        /// typing. EntryUnfocused re-adds the same handler when focus leaves.
        /// </summary>
        private void EntryFocused(object sender, EventArgs e)
        {
            var scanner = FreshIOC.Container.Resolve<IScanner>();
            scanner.OnScanDataCollected -= ScannedDataCollected;
        }

        private void EntryUnfocused(object sender, EventArgs e)
        {
            var scanner = FreshIOC.Container.Resolve<IScanner>();
            scanner.OnScanDataCollected += ScannedDataCollected;
        }

        /// <summary>
        /// Only pops the popup. Removing the page leads to OnDisappearing, which completes
        /// PagePopupTask with true, so a Cancel looks the same to the caller as any other close.
        /// </summary>
        async void Cancel_Clicked(System.Object sender, System.EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Callers await this to know when the popup has closed; in the shown flow its value is set
        /// to true by OnDisappearing.
        /// </summary>
        public Task<bool> PagePopupTask => _taskCompletionSource.Task;

        public void SetPopupResult(bool result)
        {
            _taskCompletionSource.SetResult(result);
        }

        /// <summary>
        /// Shows the no-network label only while offline and while no result is shown. A result
        /// already on screen stays visible if the connection drops.
        /// </summary>
        private void CheckConnectivityTimerEvent(Object source, ElapsedEventArgs e)
        {
            if (!CrossConnectivity.Current.IsConnected && !ItemDetailSection.IsVisible)
            {
                //No Connection Display
                EmptyListLabel.IsVisible = false;
                NoNetworkLabel.IsVisible = true;
                NoResultLabel.IsVisible = false;
            }
        }

        /// <summary>
        /// Runs the entered serial through the same found / unauthorized / no-result branches as
        /// ScannedDataCollected.
        /// </summary>
        private async void ConfirmTapped(object sender, EventArgs args)
        {
            //Prevent Multi Tap
            this.IsEnabled = false;

            // Connectivity is checked once before the query; a drop during the await is not
            // re-checked here.
            if (CrossConnectivity.Current.IsConnected)
            {
                if (!string.IsNullOrEmpty(UserEntry.Text))
                {
                    JsonSerialQueryResponse detailResult = new JsonSerialQueryResponse();
                    Application.Current.Resources.TryGetValue("LoadingText", out object loadText);

                    // The loading dialog is disposed when the using statement ends, which is after
                    // the awaited query returns. The "LoadingText" resource must exist, or
                    // loadText is null and ToString fails.
                    using (_Dialogs.Loading(loadText.ToString())) detailResult = await SyncService.QuerySerialAsync(UserEntry.Text);
                    
                    if (detailResult.Success && detailResult.Detail != null)
                    {
                        ItemSerial.Text = detailResult.Detail.Serial;
                        ActiveStatus.Text = detailResult.Detail.IsActive ? "Active" : "Inactive";
                        if (detailResult.Detail.IsActive)
                        {
                            #region Serial Status Update
                            if (detailResult.Detail.IsReceived)
                            {
                                ActiveStatus.Text = "Received";
                            }
                            if (detailResult.Detail.IsPicked)
                            {
                                ActiveStatus.Text = "Picked";
                            }
                            if (detailResult.Detail.IsIssued)
                            {
                                ActiveStatus.Text = "Issued";
                            }
                            if (detailResult.Detail.IsTransferTransit)
                            {
                                ActiveStatus.Text = "In Transit";
                            }
                            if (detailResult.Detail.IsTransferTransit && detailResult.Detail.IsMissing)
                            {
                                ActiveStatus.Text = "Missing In Transit";
                            }
                            if (!detailResult.Detail.IsTransferTransit && detailResult.Detail.IsMissing)
                            {
                                ActiveStatus.Text = "Missing From Stock Take";
                            }
                            if (detailResult.Detail.IsSold)
                            {
                                ActiveStatus.Text = "Mark Sold";
                            }
                            #endregion
                        }
                        else
                        {
                            if (detailResult.Detail.IsWriteOff)
                            {
                                ActiveStatus.Text = "Write Off";
                            }
                        }
                        ActiveStatus.TextColor = detailResult.Detail.IsActive ? activeColor : inActiveColor;

                        ItemLocationCode.Text = detailResult.Detail.WarehouseCode;
                        ItemLocationDesc.Text = detailResult.Detail.WarehouseDesc;
                        ItemSkuCode.Text = $"{detailResult.Detail.ItemMasterCode} ({detailResult.Detail.ItemUomCode})";
                        ItemSkuDesc.Text = detailResult.Detail.ItemMasterDesc;

                        EmptyListLabel.IsVisible = false;
                        NoNetworkLabel.IsVisible = false;
                        NoResultLabel.IsVisible = false;
                        ItemDetailSection.IsVisible = true;

                        serialTransactionList.ItemsSource = new FasterObservableCollection<JsonSerialTran>(detailResult.TranDetail);
                    }
                    else if (!detailResult.Success && detailResult.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        ErrorPopupPage popupView = new ErrorPopupPage(detailResult.Message, true);
                        await PopupNavigation.Instance.PushAsync(popupView);
                        var taskResult = await popupView.PagePopupTask;
                        if (taskResult)
                        {
                            GlobalSettings.HasToken = false;
                            Application.Current.MainPage = new LoginAppPage();
                        }
                    }
                    else
                    {
                        // Any other failure, such as a false Success with another status code,
                        // clears the detail and shows the no-result label with an empty list.
                        ItemDetailSection.IsVisible = false;
                        EmptyListLabel.IsVisible = false;
                        NoNetworkLabel.IsVisible = false;
                        NoResultLabel.IsVisible = true;

                        serialTransactionList.ItemsSource = new FasterObservableCollection<JsonSerialTran>();
                    }
                }
                else
                {
                    ItemDetailSection.IsVisible = false;
                    EmptyListLabel.IsVisible = false;
                    NoNetworkLabel.IsVisible = false;
                    NoResultLabel.IsVisible = true;

                    serialTransactionList.ItemsSource = new FasterObservableCollection<JsonSerialTran>();
                }
            }
            else
            {
                // Offline taps show the no-result label rather than the no-network label; only the
                // timer handler shows the no-network label.
                ItemDetailSection.IsVisible = false;
                EmptyListLabel.IsVisible = false;
                NoNetworkLabel.IsVisible = false;
                NoResultLabel.IsVisible = true;

                serialTransactionList.ItemsSource = new FasterObservableCollection<JsonSerialTran>();
            }

            //Enable Multi Tap
            this.IsEnabled = true;
        }

        /// <summary>
        /// Fired by the IScanner service with the scanned text in a_status.Data. Unlike
        /// ConfirmTapped, it does not disable the page during the query.
        /// </summary>
        private async void ScannedDataCollected(object sender, StatusEventArgs a_status)
        {
            //Clear the text and replace it with value
            UserEntry.Text = string.Empty;
            // Trims surrounding whitespace, so a scan with trailing spaces or a line ending is
            // sent as the bare serial.
            UserEntry.Text = a_status.Data.Trim();

            // From here the flow matches ConfirmTapped: found, unauthorized, or no result. Offline
            // or blank scans show no result.
            if (CrossConnectivity.Current.IsConnected)
            {
                if (!string.IsNullOrEmpty(UserEntry.Text))
                {
                    JsonSerialQueryResponse detailResult = new JsonSerialQueryResponse();
                    Application.Current.Resources.TryGetValue("LoadingText", out object loadText);

                    using (_Dialogs.Loading(loadText.ToString())) detailResult = await SyncService.QuerySerialAsync(UserEntry.Text);

                    if (detailResult.Success && detailResult.Detail != null)
                    {
                        ItemSerial.Text = detailResult.Detail.Serial;
                        ActiveStatus.Text = detailResult.Detail.IsActive ? "Active" : "Inactive";
                        if (detailResult.Detail.IsActive)
                        {
                            #region Serial Status Update
                            if (detailResult.Detail.IsReceived)
                            {
                                ActiveStatus.Text = "Received";
                            }
                            if (detailResult.Detail.IsPicked)
                            {
                                ActiveStatus.Text = "Picked";
                            }
                            if (detailResult.Detail.IsIssued)
                            {
                                ActiveStatus.Text = "Issued";
                            }
                            if (detailResult.Detail.IsTransferTransit)
                            {
                                ActiveStatus.Text = "In Transit";
                            }
                            if (detailResult.Detail.IsTransferTransit && detailResult.Detail.IsMissing)
                            {
                                ActiveStatus.Text = "Missing In Transit";
                            }
                            if (!detailResult.Detail.IsTransferTransit && detailResult.Detail.IsMissing)
                            {
                                ActiveStatus.Text = "Missing From Stock Take";
                            }
                            if (detailResult.Detail.IsSold)
                            {
                                ActiveStatus.Text = "Mark Sold";
                            }
                            #endregion
                        }
                        else
                        {
                            if (detailResult.Detail.IsWriteOff)
                            {
                                ActiveStatus.Text = "Write Off";
                            }
                        }
                        ActiveStatus.TextColor = detailResult.Detail.IsActive ? activeColor : inActiveColor;

                        ItemLocationCode.Text = detailResult.Detail.WarehouseCode;
                        ItemLocationDesc.Text = detailResult.Detail.WarehouseDesc;
                        ItemSkuCode.Text = $"{detailResult.Detail.ItemMasterCode} ({detailResult.Detail.ItemUomCode})";
                        ItemSkuDesc.Text = detailResult.Detail.ItemMasterDesc;

                        EmptyListLabel.IsVisible = false;
                        NoNetworkLabel.IsVisible = false;
                        NoResultLabel.IsVisible = false;
                        ItemDetailSection.IsVisible = true;

                        serialTransactionList.ItemsSource = new FasterObservableCollection<JsonSerialTran>(detailResult.TranDetail);
                    }
                    else if (!detailResult.Success && detailResult.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        ErrorPopupPage popupView = new ErrorPopupPage(detailResult.Message, true);
                        await PopupNavigation.Instance.PushAsync(popupView);
                        var taskResult = await popupView.PagePopupTask;
                        if (taskResult)
                        {
                            GlobalSettings.HasToken = false;
                            Application.Current.MainPage = new LoginAppPage();
                        }
                    }
                    else
                    {
                        ItemDetailSection.IsVisible = false;
                        EmptyListLabel.IsVisible = false;
                        NoNetworkLabel.IsVisible = false;
                        NoResultLabel.IsVisible = true;

                        serialTransactionList.ItemsSource = new FasterObservableCollection<JsonSerialTran>();
                    }
                }
                else
                {
                    ItemDetailSection.IsVisible = false;
                    EmptyListLabel.IsVisible = false;
                    NoNetworkLabel.IsVisible = false;
                    NoResultLabel.IsVisible = true;

                    serialTransactionList.ItemsSource = new FasterObservableCollection<JsonSerialTran>();
                }
            }
            else
            {
                ItemDetailSection.IsVisible = false;
                EmptyListLabel.IsVisible = false;
                NoNetworkLabel.IsVisible = false;
                NoResultLabel.IsVisible = true;

                serialTransactionList.ItemsSource = new FasterObservableCollection<JsonSerialTran>();
            }
        }

        /// <summary>
        /// Connects barcode input when the popup shows. Bluetooth transport goes through the view
        /// model; any other transport enables the IScanner, adds ScannedDataCollected and applies a
        /// scanner config.
        /// </summary>
        protected override void OnAppearing()
        {
            //Prevent Multi Tap
            this.IsEnabled = false;

            if (_transportType == ENUM_TRANSPORT.Bluetooth.ToString())
            {
                // In Bluetooth mode no IScanner handler is added here, so scans reach this page
                // only through what the view model does.
                _viewModel.UpdateBarcodeIn();
            }
            else
            {
                var scanner = FreshIOC.Container.Resolve<IScanner>();
                scanner.Enable();
                // Added once per appearance and removed in OnDisappearing; keeping these paired
                // stops the handler from running twice per scan.
                scanner.OnScanDataCollected += ScannedDataCollected;

                // Turns off the UPC-E0 and UPC-E1 flags before scanning starts.
                var config = new ZebraScannerConfig
                {
                    IsUPCE0 = false,
                    IsUPCE1 = false
                };
                scanner.SetConfig(config);
            }

            //Enable Multi Tap
            this.IsEnabled = true;

            base.OnAppearing();
        }

        /// <summary>
        /// Reverses OnAppearing for the same transport, then completes PagePopupTask. Calling
        /// SetPopupResult here ties the awaited result to the page leaving, whatever closed it.
        /// </summary>
        protected override void OnDisappearing()
        {
            if (_transportType == ENUM_TRANSPORT.Bluetooth.ToString())
            {
                _viewModel.UpdateBarcodeOut();
            }
            else
            {
                var scanner = FreshIOC.Container.Resolve<IScanner>();
                scanner.Disable();
                scanner.OnScanDataCollected -= ScannedDataCollected;
            }

            // Always passes true, and because SetResult can succeed only once, this page instance
            // must not disappear a second time after the task has completed.
            SetPopupResult(true);

            base.OnDisappearing();
        }
    }
}
