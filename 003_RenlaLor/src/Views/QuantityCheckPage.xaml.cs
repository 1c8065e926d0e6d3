/*
 * Runs a quantity-check screen that reads items by RFID or by barcode and passes each read to
 * QuantityCheckViewModel, which is also the page's binding context. OnAppearing picks the scan
 * mode from reader availability, starts the matching input and starts three repeating timers: one
 * feeds the view model's queue, one drains it and one refreshes an offline tag. OnDisappearing
 * stops them again. Each tap handler disables the page while it awaits, usually pauses the active
 * input around a popup and resumes it afterwards, and shows any exception in an ErrorPopupPage.
 */
using Acr.UserDialogs;
using Com.Zebra.Rfid.Api3;
using JsonDataClass.HHT;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Services;
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.Services;
using RenlaLor.ViewModels;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuantityCheckPage : ContentPage
    {
        /// <summary>
        /// Created in the constructor and set as BindingContext, so the XAML bindings and this
        /// code-behind work on the same instance.
        /// </summary>
        readonly QuantityCheckViewModel _viewModel;
        /// <summary>
        /// Provides the loading overlays shown while RFID power is configured or an offline query
        /// is sent.
        /// </summary>
        protected IUserDialogs _Dialogs { get; }
        /// <summary>
        /// All four are System.Timers.Timer, whose Elapsed handlers run on a thread-pool thread
        /// rather than the UI thread, so any UI change made from them has to go through the
        /// main-thread dispatcher.
        /// </summary>
        System.Timers.Timer holdScanTimer, queryListProducerTimer, queryListConsumerTimer, checkConnectivityTimer;
        /// <summary>
        /// False until the first OnAppearing finishes. OnAppearing uses it to skip RFID power
        /// configuration on the first appearance and to run it on later ones.
        /// </summary>
        bool IsLoaded;

        public QuantityCheckPage()
        {
            InitializeComponent();

            _Dialogs = UserDialogs.Instance;

            BindingContext = _viewModel = new QuantityCheckViewModel();

            // Hold-scan watchdog that ticks every 10 seconds while a hold scan is active (see
            // HoldScanTimerEvent). AutoReset keeps each of these timers firing until Stop is
            // called.
            holdScanTimer = new System.Timers.Timer(10000);
            holdScanTimer.Elapsed += new System.Timers.ElapsedEventHandler(HoldScanTimerEvent);
            holdScanTimer.AutoReset = true;

            // The producer and consumer use different periods, 1000 ms and 1300 ms. Since both are
            // started together in OnAppearing, their ticks line up only about every 13000 ms, the
            // least common multiple of the two periods.
            queryListProducerTimer = new System.Timers.Timer(1000);
            queryListProducerTimer.Elapsed += new System.Timers.ElapsedEventHandler(QueryListProducerTimerEvent);
            queryListProducerTimer.AutoReset = true;

            queryListConsumerTimer = new System.Timers.Timer(1300);
            queryListConsumerTimer.Elapsed += new System.Timers.ElapsedEventHandler(QueryListConsumerTimerEvent);
            queryListConsumerTimer.AutoReset = true;

            // Polls network state every 1.5 seconds while the page is visible.
            checkConnectivityTimer = new System.Timers.Timer(1500);
            checkConnectivityTimer.Elapsed += new System.Timers.ElapsedEventHandler(CheckConnectivityTimerEvent);
            checkConnectivityTimer.AutoReset = true;
        }

        /// <summary>
        /// Runs on a pool thread. CheckConnectivity moves its UI change onto the main thread
        /// itself.
        /// </summary>
        void CheckConnectivityTimerEvent(Object sender, System.Timers.ElapsedEventArgs e)
        {
            CheckConnectivity();
        }

        /// <summary>
        /// The confirm popup gets Back as its callback, so the page is left only if the user
        /// confirms.
        /// </summary>
        async void BackTapped(object sender, EventArgs e)
        {
            // Disabling the page blocks further taps while the handler awaits, and the finally
            // block turns it back on even after an error. The other tap handlers follow the same
            // pattern.
            IsEnabled = false;

            try
            {
                Application.Current.Resources.TryGetValue("ConfirmBackText", out object backMsg);
                ConfirmPopupPage popupView = new ConfirmPopupPage(backMsg.ToString(), Back);
                await PopupNavigation.Instance.PushAsync(popupView, true);
            }
            catch (Exception ex)
            {
                ErrorPopupPage popupView = new ErrorPopupPage(ex.Message, true);
                await PopupNavigation.Instance.PushAsync(popupView, true);
            }
            finally
            {
                IsEnabled = true;
            }
        }

        async void SerialQueryTapped(object sender, System.EventArgs args)
        {
            IsEnabled = false;
            try
            {
                var grid = sender as Frame;
                // Shrinks the tapped control to 90% and back, 100 ms each way, as tap feedback.
                // The sender is expected to be a Frame.
                await grid.ScaleTo(0.9, 100);
                await grid.ScaleTo(1, 100);

                // Input is paused before the popup opens so that reads do not reach the list
                // behind it. In RFID mode a running inventory is stopped before RFID updates are
                // switched off.
                if (_viewModel.ScanMode == "Barcode")
                {
                    StopBarcode();
                }
                else
                {
                    if (_viewModel.IsScanning)
                        _viewModel.StopInventory();

                    StopRFID();
                }

                SerialQueryPopupPage popupView = new SerialQueryPopupPage(_viewModel.TransportType, _viewModel);
                await PopupNavigation.Instance.PushAsync(popupView, true);
                // Input resumes only when the popup task completes with true. Any other result
                // leaves scanning stopped.
                if (await popupView.PagePopupTask)
                {
                    if (_viewModel.ScanMode == "Barcode")
                    {
                        StartBarcode();
                    }
                    else
                    {
                        StartRFID();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorPopupPage popupView = new ErrorPopupPage(ex.Message, true);
                await PopupNavigation.Instance.PushAsync(popupView, true);
            }
            finally
            {
                IsEnabled = true;
            }
        }

        /// <summary>
        /// Pops this page without animation. It is the confirm callback used by BackTapped and
        /// OnBackButtonPressed.
        /// </summary>
        async void Back()
        {
            await Navigation.PopAsync(false);
        }

        async void SettingsTapped(object sender, EventArgs e)
        {
            IsEnabled = false;

            try
            {
                var grid = sender as Frame;
                await grid.ScaleTo(0.9, 100);
                await grid.ScaleTo(1, 100);

                // The popup is told whether an RFID reader is usable, which means the view model
                // is connected and at least one reader is available.
                SettingsPopupPage popupView = new SettingsPopupPage(_viewModel.IsConnected && TC20BaseViewModel.rfidModel.GetAvailableReaders().Any());
                await PopupNavigation.Instance.PushAsync(popupView, true);
                var result = await popupView.PagePopupTask;

                // A null result reapplies the reader's power settings under a loading overlay. Any
                // other result opens ReaderList with an empty argument.
                if (result == null)
                {
                    Application.Current.Resources.TryGetValue("ConnectingText", out object loadingMsg);

                    using (_Dialogs.Loading(loadingMsg.ToString()))
                    {
                        await TC20BaseViewModel.rfidModel.ConfigurePowerAsync();
                    }
                }
                else
                {
                    await this.Navigation.PushAsync(new ReaderList(""), false);
                }
            }
            catch (Exception ex)
            {
                ErrorPopupPage popupView = new ErrorPopupPage(ex.Message, true);
                await PopupNavigation.Instance.PushAsync(popupView, true);
            }
            finally
            {
                IsEnabled = true;
            }
        }

        async void HoldScanTapped(object sender, System.EventArgs e)
        {
            IsEnabled = false;
            try
            {
                var grid = sender as Frame;
                await grid.ScaleTo(0.9, 100);
                await grid.ScaleTo(1, 100);

                // Hold scan applies only to RFID. In barcode mode a warning popup is shown
                // instead.
                if (_viewModel.ScanMode == "RFID")
                {
                    HoldScanPopupPage popupView = new HoldScanPopupPage();
                    await PopupNavigation.Instance.PushAsync(popupView, true);

                    // Signals a trigger press to the view model with true. The release, with
                    // false, comes either from a tap outside the popup or from the watchdog timer.
                    _viewModel.HHTriggerEvent(true);

                    // Tapping outside the popup ends the hold scan early by releasing the trigger
                    // and stopping the watchdog.
                    popupView.BackgroundClicked += HoldScanPopUp_BackgroundClicked;

                    _viewModel.IsHoldScanning = true;
                    // From here on, HoldScanTimerEvent checks every 10 seconds whether scanning is
                    // still active.
                    holdScanTimer.Start();
                }
                else
                {
                    Application.Current.Resources.TryGetValue("HoldScanWarningText", out object message);
                    InfoPopupPage popupView = new InfoPopupPage(message.ToString());
                    await PopupNavigation.Instance.PushAsync(popupView, true);
                }
            }
            catch (Exception ex)
            {
                ErrorPopupPage popupView = new ErrorPopupPage(ex.Message, true);
                await PopupNavigation.Instance.PushAsync(popupView, true);
            }
            finally
            {
                IsEnabled = true;
            }
        }

        void HoldScanPopUp_BackgroundClicked(object sender, System.EventArgs e)
        {
            _viewModel.HHTriggerEvent(false);
            holdScanTimer.Stop();
        }

        /// <summary>
        /// Works as an idle check. If IsScanning is true, it is cleared, so the next tick ends the
        /// hold unless something sets IsScanning again in between. Example: with IsScanning set at
        /// 3 s and at 12 s, the ticks at 10 s and 20 s clear it, and the 30 s tick finds it false
        /// and ends the hold.
        /// </summary>
        void HoldScanTimerEvent(Object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!_viewModel.IsScanning)
            {
                // Closing popups touches the UI, so it is dispatched to the main thread because
                // this handler runs on a pool thread.
                Device.BeginInvokeOnMainThread(async () => await PopupNavigation.Instance.PopAllAsync(true));
                holdScanTimer.Stop();

                _viewModel.HHTriggerEvent(false);
            }
            else
            {
                _viewModel.IsScanning = false;
            }
        }

        /// <summary>
        /// This tick and the consumer tick both run on pool threads, so QueueProduce and
        /// QueueConsume can run while the UI thread or the other timer is busy.
        /// </summary>
        void QueryListProducerTimerEvent(Object sender, System.Timers.ElapsedEventArgs e)
        {
            _viewModel.QueueProduce();
        }

        void QueryListConsumerTimerEvent(Object sender, System.Timers.ElapsedEventArgs e)
        {
            _viewModel.QueueConsume();
        }

        async void ChangeModeTapped(object sender, EventArgs e)
        {
            IsEnabled = false;
            try
            {
                // A non-empty message from SwitchMode is shown and the inputs are left as they
                // are. Only an empty or null result goes on to swap inputs through BarcodeToggled.
                string msg = _viewModel.SwitchMode();
                if (!string.IsNullOrEmpty(msg))
                {
                    InfoPopupPage popupView = new InfoPopupPage(msg);
                    await PopupNavigation.Instance.PushAsync(popupView, true);
                    return;
                }

                BarcodeToggled();
            }
            catch (Exception ex)
            {
                ErrorPopupPage popupView = new ErrorPopupPage(ex.Message, true);
                await PopupNavigation.Instance.PushAsync(popupView, true);
            }
            finally
            {
                IsEnabled = true;
            }
        }

        async void KeyInTapped(object sender, EventArgs e)
        {
            IsEnabled = false;
            try
            {
                Application.Current.Resources.TryGetValue("ManualInputText", out object manualText);
                ReturnEntryPopupPage popupView = new ReturnEntryPopupPage(manualText.ToString());
                await PopupNavigation.Instance.PushAsync(popupView, true);
                object result = await popupView.PagePopupTask;
                // The entry is trimmed and upper-cased before it is checked, so " ab12 " becomes
                // "AB12". An entry that is empty after trimming is ignored.
                string epc = result.ToString().Trim().ToUpper();
                if (!string.IsNullOrEmpty(epc))
                {
                    _viewModel.CheckScan(epc);
                }
            }
            catch (Exception ex)
            {
                ErrorPopupPage popupView = new ErrorPopupPage(ex.Message, false);
                await PopupNavigation.Instance.PushAsync(popupView, true);
            }
            finally
            {
                IsEnabled = true;
            }
        }

        async void ClearTapped(object sender, EventArgs e)
        {
            IsEnabled = false;

            try
            {
                Application.Current.Resources.TryGetValue("ClearText", out object clearMsg);
                Application.Current.Resources.TryGetValue("AllText", out object clearAllText);
                Application.Current.Resources.TryGetValue("InvalidText", out object clearInvalidText);
                // The two choices are the resource texts for all and for invalid, and the selected
                // result is matched back against these same strings.
                string[] list = new string[] { clearAllText.ToString(), clearInvalidText.ToString() };

                if (list.Length > 1)
                {
                    ReturnSelectionPopupPage popupView = new ReturnSelectionPopupPage(clearMsg.ToString(), list);
                    await PopupNavigation.Instance.PushAsync(popupView, true);
                    object result = await popupView.PagePopupTask;

                    // A null result clears nothing.
                    if (result != null)
                    {
                        if (result.ToString() == clearAllText.ToString())
                            _viewModel.ClearAll();
                        else if (result.ToString() == clearInvalidText.ToString())
                            _viewModel.ClearInvalid();
                        else
                            return;
                    }
                }
                else
                {
                    Application.Current.Resources.TryGetValue("ConfirmClearText", out object clearConfirmMsg);
                    ConfirmPopupPage popupView = new ConfirmPopupPage(clearConfirmMsg.ToString(), _viewModel.ClearAll);
                    await PopupNavigation.Instance.PushAsync(popupView, true);
                }
            }
            catch (Exception ex)
            {
                ErrorPopupPage popupView = new ErrorPopupPage(ex.Message, false);
                await PopupNavigation.Instance.PushAsync(popupView, true);
            }
            finally
            {
                IsEnabled = true;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true always consumes the hardware back button. If a popup is open it is
            // closed; otherwise the same confirmation as BackTapped is shown. The popup tasks are
            // discarded rather than awaited because this override is synchronous.
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                _ = PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                Application.Current.Resources.TryGetValue("ConfirmBackText", out object backMsg);
                ConfirmPopupPage confirmPopup = new ConfirmPopupPage(backMsg.ToString(), Back);
                _ = PopupNavigation.Instance.PushAsync(confirmPopup, true);
            }

            return true;
        }

        #region barcode
        private void ScanBarcode(string barcode)
        {
            // Trims surrounding whitespace before the view model checks the value.
            _viewModel.CheckScan(barcode.Trim());
        }

        private void ScannedDataCollected(object sender, StatusEventArgs a_status)
        {
            // Only Data is passed on. The barcode type is stored on the Barcode object but not
            // forwarded.
            Barcode barcode = new Barcode();
            barcode.Data = a_status.Data;
            barcode.Type = a_status.BarcodeType;

            ScanBarcode(barcode.Data);
        }

        /// <summary>
        /// Called after SwitchMode has set the new ScanMode. It starts the input for that mode and
        /// stops the other one, and in barcode mode a running inventory is stopped before RFID
        /// updates are switched off.
        /// </summary>
        private void BarcodeToggled()
        {
            if (_viewModel.ScanMode == "Barcode")
            {
                if (_viewModel.IsScanning)
                    _viewModel.StopInventory();

                StopRFID();
                StartBarcode();
            }
            else
            {
                StartRFID();
                StopBarcode();
            }
        }
        #endregion barcode

        async void QueryTapped(object sender, EventArgs e)
        {
            IsEnabled = false;

            try
            {
                // The query needs the network. Without a connection, only an error is shown and
                // the offline list is kept.
                if (CrossConnectivity.Current.IsConnected)
                {
                    Application.Current.Resources.TryGetValue("LoadingText", out object message);
                    JsonSkuResponse resp = new JsonSkuResponse();
                    using (_Dialogs.Loading(message.ToString()))
                    {
                        // Sends the scans collected while offline, and the loading overlay closes
                        // when the call returns or throws.
                        resp = await _viewModel.QueryScan(_viewModel.OfflineScanList);
                    }

                    // On success the offline list is emptied and visibility switches from the
                    // offline section to the online one.
                    if (resp.Success)
                    {
                        _viewModel.ClearOfflineScan();
                        _viewModel.OfflineScanVisible = false;
                        _viewModel.OnlineScanVisible = true;
                    }
                    else
                    {
                        ErrorPopupPage popupView = new ErrorPopupPage(resp.Message, true);
                        await PopupNavigation.Instance.PushAsync(popupView, true);
                        // On a 401 Unauthorized, if the error popup completes with true, the token
                        // flag is cleared and the main page is replaced by the login page, which
                        // drops this navigation stack.
                        if (resp.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                            if (await popupView.PagePopupTask)
                            {
                                GlobalSettings.HasToken = false;
                                Application.Current.MainPage = new LoginAppPage();
                            }
                    }
                }
                else
                {
                    Application.Current.Resources.TryGetValue("NetworkErrorText", out object networkErrorMsg);
                    ErrorPopupPage popupView = new ErrorPopupPage(networkErrorMsg.ToString(), true);
                    await PopupNavigation.Instance.PushAsync(popupView, true);
                }
            }
            catch (Exception ex)
            {
                ErrorPopupPage popupView = new ErrorPopupPage(ex.Message, false);
                await PopupNavigation.Instance.PushAsync(popupView, true);
            }
            finally
            {
                IsEnabled = true;
            }
        }

        async void ClearQueryScanTapped(object sender, EventArgs e)
        {
            IsEnabled = false;

            try
            {
                Application.Current.Resources.TryGetValue("ConfirmClearText", out object message);
                // ClearOfflineScan runs only if the user confirms, through the popup callback.
                ConfirmPopupPage popupView = new ConfirmPopupPage(message.ToString(), _viewModel.ClearOfflineScan);
                await PopupNavigation.Instance.PushAsync(popupView, true);
            }
            catch (Exception ex)
            {
                ErrorPopupPage popupView = new ErrorPopupPage(ex.Message, false);
                await PopupNavigation.Instance.PushAsync(popupView, true);
            }
            finally
            {
                IsEnabled = true;
            }
        }

        protected override async void OnAppearing()
        {
            // The mode is chosen again on every appearance: RFID when the view model is connected
            // and at least one reader is available, otherwise Barcode.
            if (_viewModel.IsConnected && TC20BaseViewModel.rfidModel.GetAvailableReaders().Any())
            {
                _viewModel.ScanMode = "RFID";
            }
            else
            {
                _viewModel.ScanMode = "Barcode";
            }

            if (_viewModel.ScanMode == "Barcode")
            {
                StartBarcode();
            }
            else
            {
                // Power is reapplied only on later appearances, such as on return from ReaderList.
                // The first appearance skips it because IsLoaded is still false.
                if (IsLoaded)
                {
                    Application.Current.Resources.TryGetValue("ConnectingText", out object loadingMsg);

                    using (_Dialogs.Loading(loadingMsg.ToString()))
                    {
                        await TC20BaseViewModel.rfidModel.ConfigurePowerAsync();
                    }
                }

                StartRFID();
            }

            // Sets the offline tag at once instead of waiting 1.5 seconds for the first timer
            // tick.
            CheckConnectivity();

            queryListProducerTimer.Start();
            queryListConsumerTimer.Start();
            checkConnectivityTimer.Start();

            // Set only after the first full pass, so the power step above runs from the second
            // appearance on.
            IsLoaded = true;

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Stopping the timers here pairs with starting them in OnAppearing, so no queue or
            // connectivity work runs while the page is hidden.
            queryListProducerTimer.Stop();
            queryListConsumerTimer.Stop();
            checkConnectivityTimer.Stop();

            // RFID updates are stopped in either mode, while barcode input is stopped only when
            // barcode is the active mode.
            StopRFID();

            if (_viewModel.ScanMode == "Barcode")
            {
                StopBarcode();
            }

            base.OnDisappearing();
        }

        async void SkuDetailTapped(object sender, EventArgs e)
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

                // The tapped row's BindingContext is expected to be a JsonSKU. Its serial list is
                // copied into new JsonOrderSerial items for a search-mode popup.
                var grid = sender as Grid;
                var sku = (JsonSKU)grid.BindingContext;
                if (sku != null)
                {
                    SerialPopupPage serialPopupView = new SerialPopupPage(sku.ItemMasterCode, sku.ItemMasterDesc, string.Empty, sku.OrderSerialList.Select(x =>
                    {
                        return new JsonOrderSerial()
                        {
                            Serial = x.Serial,
                            EPC = x.EPC,
                            Remark = x.EPC
                        };
                    }).ToList(), _viewModel.TransportType, _viewModel, false, PopupMode.Search, false);
                    await PopupNavigation.Instance.PushAsync(serialPopupView, true);
                    // Input resumes only after the popup closes, whatever its result.
                    await serialPopupView.PagePopupTask;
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
                ErrorPopupPage popupView = new ErrorPopupPage(ex.Message, false);
                await PopupNavigation.Instance.PushAsync(popupView, true);
            }
            finally
            {
                IsEnabled = true;
            }
        }

        async void NotRegisteredTapped(object sender, EventArgs args)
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

                Application.Current.Resources.TryGetValue("NotRegisteredText", out object name);
                // Each unregistered value fills Serial, EPC and Remark alike.
                SerialPopupPage serialPopupView = new SerialPopupPage(name.ToString(), _viewModel.InvalidNotRegisterList.Select(x =>
                {
                    return new JsonOrderSerial()
                    {
                        Serial = x,
                        EPC = x,
                        Remark = x
                    };
                }).ToList(), _viewModel.TransportType, _viewModel, false, PopupMode.Search, false);
                await PopupNavigation.Instance.PushAsync(serialPopupView, true);
                await serialPopupView.PagePopupTask;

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
                ErrorPopupPage popupView = new ErrorPopupPage(ex.Message, false);
                await PopupNavigation.Instance.PushAsync(popupView, true);
            }
            finally
            {
                IsEnabled = true;
            }
        }

        /// <summary>
        /// Called from the timer thread and from OnAppearing, and both branches marshal the
        /// visibility change onto the main thread.
        /// </summary>
        void CheckConnectivity()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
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

        /// <summary>
        /// Starting and stopping RFID is handed to the view model's UpdateIn and UpdateOut.
        /// </summary>
        void StartRFID()
        {
            _viewModel.UpdateIn();
        }

        void StopRFID()
        {
            _viewModel.UpdateOut();
        }

        void StartBarcode()
        {
            // With a Bluetooth transport, barcodes come through the view model. Otherwise the
            // scanner registered in the FreshMvvm container is enabled and its scan events are
            // routed to ScannedDataCollected.
            if (_viewModel.TransportType == ENUM_TRANSPORT.Bluetooth.ToString())
            {
                _viewModel.UpdateBarcodeIn();
            }
            else
            {
                IScanner scanner = FreshMvvm.FreshIOC.Container.Resolve<IScanner>();
                scanner.Enable();

                scanner.OnScanDataCollected += ScannedDataCollected;

                // Turns off UPC-E0 and UPC-E1 decoding on the container-resolved scanner.
                ZebraScannerConfig config = new ZebraScannerConfig();
                config.IsUPCE0 = false;
                config.IsUPCE1 = false;
                scanner.SetConfig(config);
            }
        }

        void StopBarcode()
        {
            if (_viewModel.TransportType == ENUM_TRANSPORT.Bluetooth.ToString())
            {
                _viewModel.UpdateBarcodeOut();
            }
            else
            {
                IScanner scanner = FreshMvvm.FreshIOC.Container.Resolve<IScanner>();
                // The scanner is disabled and unsubscribed only when one is resolved. Removing the
                // handler undoes the subscription that StartBarcode added.
                if (scanner != null)
                {
                    scanner.Disable();

                    scanner.OnScanDataCollected -= ScannedDataCollected;
                }
            }
        }
    }
}
