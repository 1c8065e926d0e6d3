/*
 * A Xamarin.Forms page where the user picks an order line, collects its tags by RFID or barcode,
 * and submits the result through an RfidUnpairViewModel that serves as both binding source and the
 * target of every handler. Scanning starts in OnAppearing and stops in OnDisappearing. Each popup
 * handler stops scanning before its popup opens and restarts it afterwards. Barcode input goes
 * through the view model on Bluetooth transport; otherwise an IScanner from FreshIOC raises scan
 * events that reach CheckScan. A repeating timer keeps the offline tag in line with the
 * connectivity plugin's state.
 */
using JsonDataClass.HHT;
using System;
using System.Linq;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using RenlaLor.Models;
using RenlaLor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using Xamarin.Essentials;
using Com.Zebra.Rfid.Api3;
using FreshMvvm;
using RenlaLor.Services;

namespace RenlaLor.Views
{
    public partial class RfidUnpairPage : ContentPage
    {
        /// <summary>
        /// The same instance is the page's BindingContext, so bound values and handler calls
        /// operate on shared state.
        /// </summary>
        readonly RfidUnpairViewModel _viewModel;
        protected IUserDialogs _Dialogs { get; }
        /// <summary>
        /// Elapsed fires on a thread-pool thread, which is why CheckConnectivity marshals its UI
        /// changes to the main thread.
        /// </summary>
        System.Timers.Timer checkConnectivityTimer;

        public RfidUnpairPage(JsonOrder order)
        {
            InitializeComponent();
            _Dialogs = UserDialogs.Instance;
            BindingContext = _viewModel = new RfidUnpairViewModel(order);
            ScannedList.ItemTemplate = CreateSerialTemplate();
            // The timer ticks every 1.5 seconds and keeps firing because of AutoReset. It is
            // created here but started only in OnAppearing and stopped in OnDisappearing.
            checkConnectivityTimer = new System.Timers.Timer(1500) { AutoReset = true };
            checkConnectivityTimer.Elapsed += (s, e) => CheckConnectivity();
        }

        private async void BackTapped(object sender, EventArgs e)
        {
            // Disabling the page while the pop runs stops a second tap from queuing another
            // navigation.
            IsEnabled = false;
            await Navigation.PopAsync(false);
            IsEnabled = true;
        }

        /// <summary>
        /// Picks the paired line whose tags are to be released; reads count only for that line.
        /// </summary>
        private async void SkuTapped(object sender, EventArgs e)
        {
            // TryGetValue leaves titleObj null when the key is absent, so the SkuText resource
            // must exist for ToString to succeed.
            Application.Current.Resources.TryGetValue("SkuText", out var titleObj);
            // Lists one entry per order line. When Batch is set, the secondary text joins it to
            // the description: batch "B1" and description "Bolt" give "B1 – Bolt".
            var popupView = new ListPopupPage(titleObj.ToString(), _viewModel.OrderDetailList.Select(x => new ListItemModel
            {
                Primary = x.ItemMasterCode,
                Secondary = string.IsNullOrEmpty(x.Batch) ? x.ItemMasterDesc : (x.Batch + " – " + x.ItemMasterDesc)
            }).ToList(), PopupMode.ReturnSelection);
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
            // A null result leaves the current selection and its scans untouched.
            var result = (ListItemModel)await popupView.PagePopupTask;
            if (result != null)
            {
                // The reset runs before the new line is assigned, so it acts on the previous
                // selection only.
                _viewModel.ClearAll();
                // The match uses ItemMasterCode alone. If two lines share a code, such as
                // different batches, the first one in the list is selected.
                _viewModel.SelectedOrderDetail = _viewModel.OrderDetailList.First(x => x.ItemMasterCode == result.Primary);
                _viewModel.SelectedItemMasterId = _viewModel.SelectedOrderDetail.ItemMasterId;
                _viewModel.SelectedItemMasterCode = _viewModel.SelectedOrderDetail.ItemMasterCode;
                // The expected count is the number of serials on the chosen line.
                _viewModel.OrderSerialCount = _viewModel.SelectedOrderDetail.OrderSerialList.Count;
            }
        }

        private async void ChangeModeTapped(object sender, EventArgs e)
        {
            // A non-empty message means the switch was refused and is only shown. Otherwise
            // ScanMode already holds the new mode.
            string msg = _viewModel.SwitchMode();
            if (!string.IsNullOrEmpty(msg))
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new InfoPopupPage(msg));
                return;
            }
            // The old input source is stopped before the new one starts, so only one feeds scans
            // at a time.
            if (_viewModel.ScanMode == "Barcode")
            {
                StopRFID();
                StartBarcode();
            }
            else
            {
                StopBarcode();
                StartRFID();
            }
        }

        private async void ClearTapped(object sender, EventArgs e)
        {
            Application.Current.Resources.TryGetValue("ConfirmClearText", out var message);
            // ClearAll is passed as the popup's action rather than called here, so clearing
            // depends on the confirm popup.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new ConfirmPopupPage(message.ToString(), _viewModel.ClearAll));
        }

        private async void SubmitTapped(object sender, EventArgs e)
        {
            Application.Current.Resources.TryGetValue("ConfirmSubmitText", out var message);
            var confirm = new ConfirmPopupPage(message.ToString());
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(confirm);
            // The popup task yields false on cancel, and nothing is submitted.
            if (!await confirm.PagePopupTask)
                return;

            IsEnabled = false;
            Application.Current.Resources.TryGetValue("LoadingText", out var loading);
            JsonDataClass.Dorvanix.V2.JsonResponse resp;
            // Disposing the loading handle when the block ends closes the dialog before any result
            // popup appears.
            using (_Dialogs.Loading(loading.ToString()))
            {
                resp = await _viewModel.Submit();
            }
            if (resp.Success)
            {
                Application.Current.Resources.TryGetValue("PostingSuccessText", out var success);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new SuccessPopupPage(success.ToString()));
                // After a successful post, local state is reset and the order data is fetched
                // again. The reload's response is not checked here.
                _viewModel.ClearAll();
                await _viewModel.GetData();
            }
            else
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new ErrorPopupPage(resp.Message, true));
            }
            IsEnabled = true;
        }

        private void ScannedDataCollected(object sender, StatusEventArgs a_status)
        {
            // Trim strips surrounding whitespace from the raw scan before it is matched.
            _viewModel.CheckScan(a_status.Data.Trim());
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Data is fetched only while the list is empty, so coming back to a page that is
            // already loaded skips the request.
            if (_viewModel.OrderDetailList.Count == 0)
            {
                var resp = await _viewModel.GetData();
                if (!resp.Success)
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new ErrorPopupPage(resp.Message, true));
                }
            }
            if (_viewModel.ScanMode == "Barcode")
            {
                StartBarcode();
            }
            else
            {
                StartRFID();
            }
            // An immediate check sets the tag correctly before the timer's first tick 1.5 seconds
            // later.
            CheckConnectivity();
            checkConnectivityTimer.Start();
        }

        protected override void OnDisappearing()
        {
            checkConnectivityTimer.Stop();
            // RFID is stopped in either mode. The barcode scanner is released only when barcode
            // mode is active.
            StopRFID();
            if (_viewModel.ScanMode == "Barcode")
            {
                StopBarcode();
            }
            base.OnDisappearing();
        }

        private async void NotScannedTapped(object sender, EventArgs args)
        {
            IsEnabled = false;
            try
            {
                // Scanning pauses while the popup is open so that reads do not change the list
                // underneath it.
                if (_viewModel.ScanMode == "Barcode")
                {
                    StopBarcode();
                }
                else {
                    StopRFID();
                }

                Application.Current.Resources.TryGetValue("NotScannedSerialText", out var content);

                // Only serials with IsScan false are shown, taken from the currently selected
                // line.
                var popupView = new SerialPopupPage(content.ToString(), _viewModel.SelectedOrderDetail.OrderSerialList.Where(x => x.IsScan == false).ToList(), _viewModel.TransportType, _viewModel, false, PopupMode.Search, false);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);

                var result = await popupView.PagePopupTask;

                if (_viewModel.ScanMode == "Barcode")
                {
                    StartBarcode();
                }
                else
                {
                    StartRFID();
                }

            }
            catch (Exception ex)
            {
                // Any exception ends in an error popup. Scanning is not restarted on this path.
                var popupView = new ErrorPopupPage(ex.Message, true);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
            }
            finally
            {
                // The page is re-enabled whether or not the popup flow succeeded.
                IsEnabled = true;
            }
        }

        private async void ScannedTapped(object sender, EventArgs args)
        {
            IsEnabled = false;
            try
            {
                if (_viewModel.ScanMode == "Barcode")
                {
                    StopBarcode();
                }
                else
                {
                    StopRFID();
                }

                // The tapped Frame comes from the item template, and its BindingContext is the
                // serial row.
                var frame = sender as Frame;
                var item = (JsonOrderSerial)frame.BindingContext;

                Application.Current.Resources.TryGetValue("ActionText", out var content);
                Application.Current.Resources.TryGetValue("QueryText", out var queryText);
                Application.Current.Resources.TryGetValue("LocateText", out var locateText);

                string[] actions = { queryText.ToString(), locateText.ToString() };

                var selectionPopupView = new ReturnSelectionPopupPage(content.ToString(), actions);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(selectionPopupView);

                var result = await selectionPopupView.PagePopupTask;

                if (result != null)
                {
                    // The popup returns the chosen label text, so it is compared with the same
                    // resource strings used to build the actions.
                    if (result.ToString() == queryText.ToString())
                    {
                        var popupView = new SerialQueryPopupPage(item.EPC, _viewModel.TransportType, _viewModel);
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
                        var queryResult = await popupView.PagePopupTask;
                    }
                    else if (result.ToString() == locateText.ToString())
                    {
                        var popupView = new LocateSerialPopupPage(item.EPC);
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
                        var queryResult = await popupView.PagePopupTask;
                    }
                }
                
                if (_viewModel.ScanMode == "Barcode")
                {
                    StartBarcode();
                }
                else
                {
                    StartRFID();
                }
            }
            catch (Exception ex)
            {
                var popupView = new ErrorPopupPage(ex.Message, true);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
            }
            finally
            {
                IsEnabled = true;
            }
        }

        private void CheckConnectivity()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // offlineTag is a UI element, so both branches update it on the main thread
                // because this method also runs from the timer thread.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    offlineTag.IsVisible = false;
                });
            }
            else
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    offlineTag.IsVisible = true;
                });
            }
        }

        private void StartRFID()
        {
            // RFID reading is turned on and off entirely by the view model.
            _viewModel.UpdateIn();
        }

        private void StopRFID()
        {
            _viewModel.UpdateOut();
        }
        private void StartBarcode()
        {
            //if is connect with bluetooth, will trigger barcode in vm
            if (_viewModel.TransportType == ENUM_TRANSPORT.Bluetooth.ToString())
            {
                // On Bluetooth transport, the view model handles barcode input and the device
                // scanner is left alone.
                _viewModel.UpdateBarcodeIn();
            }
            else
            {
                var scanner = FreshMvvm.FreshIOC.Container.Resolve<IScanner>();
                scanner.Enable();

                // Start and stop must stay paired. Two starts in a row would attach this handler
                // twice, and each scan would reach CheckScan twice.
                scanner.OnScanDataCollected += ScannedDataCollected;

                ZebraScannerConfig config = new ZebraScannerConfig();
                // UPC-E0 and UPC-E1 decoding are turned off in the config before it is applied to
                // the scanner.
                config.IsUPCE0 = false;
                config.IsUPCE1 = false;

                scanner.SetConfig(config);
            }
        }

        private void StopBarcode()
        {
            //if is connect with bluetooth, will trigger barcode in vm
            if (_viewModel.TransportType == ENUM_TRANSPORT.Bluetooth.ToString())
            {
                _viewModel.UpdateBarcodeOut();
            }
            else
            {
                var scanner = FreshMvvm.FreshIOC.Container.Resolve<IScanner>();

                // The null check lets stopping proceed quietly when the container yields no
                // scanner. The handler is detached only when a scanner is present.
                if (scanner != null)
                {
                    scanner.Disable();
                    scanner.OnScanDataCollected -= ScannedDataCollected;
                }
            }
        }
    }
}
