/*
 * Drives an RFID and barcode scan screen that checks reads against a list of expected serials,
 * then uploads, prints or reloads them. Tag batches from a Zebra TC20 reader (rfidModel), a
 * Chainway C72 (rfidModelC) and barcode strings all go through SearchItem. SearchItem moves a
 * match from AllSerials to ScannedSerials and records other reads in WrongSerials, except in
 * Pairing, where reads become new serials for the first order line. The trigger starts and stops
 * inventory through PerformInventory and StopInventory, which share the _IsStarted flag.
 * GlobalVariables.OpMode picks the upload call in UploadData and the panels in SetView, while the
 * constructor used decides the reload query in ClearData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using Acr.UserDialogs;
using JsonDataClass;
using RenlaLor.Data;
using RenlaLor.Models;
using Plugin.SimpleAudioPlayer;
using RenlaLor.Services;
using Xamarin.Forms;
using RenlaLor.Helpers;
using Com.Zebra.Rfid.Api3;



namespace RenlaLor.ViewModels
{
    /// <summary>
    /// The base class supplies rfidModel, rfidModelC, isConnected and the tag, trigger and
    /// connection callbacks overridden here.
    /// </summary>
    public class IssuanceViewModel : TC20BaseViewModel
    {
        private ObservableCollection<TagItem> _tempTags;
        private ObservableCollection<JsonItemSerial> _allSerials;
        private ObservableCollection<JsonItemOrderDetails> _allDetails;
        public INavigation navigation;
        private static string _uniquetags;
        private static string _totaltags;
        private static string _totaltime;

        System.Timers.Timer aTimer = null;

        private DateTime _startTime;
        private bool _firstStarted = false;
        private bool _IsStarted;

        /// <summary>
        /// Sets only the dialog service; AllSerials, ScannedSerials, WrongSerials and TempTags stay
        /// null until assigned through their setters.
        /// </summary>
        public IssuanceViewModel()
        {
            _Dialogs = Acr.UserDialogs.UserDialogs.Instance;
        }

        /// <summary>
        /// Issuance constructor: copies serialList into AllSerials, starts empty scanned, wrong and
        /// temporary lists, and keeps detail for UploadData. AllDetails and OrderNo stay null,
        /// which makes ClearData reload through GetMultiDeliveryOrderSerials.
        /// </summary>
        public IssuanceViewModel(List<JsonItemSerial> serialList, List<string> orderNos, JsonMobileIssuanceDetails detail)
        {
            AllSerials = new ObservableCollection<JsonItemSerial>(serialList);
            ScannedSerials = new List<JsonItemSerial>();
            WrongSerials = new List<JsonItemSerial>();
            TempTags = new ObservableCollection<Models.TagItem>();
            _Dialogs = Acr.UserDialogs.UserDialogs.Instance;
            OrderNos = orderNos;

            IssuanceDetail = detail;
        }

        /// <summary>
        /// The serials of the ticked lines of receiving orders.
        /// </summary>
        public IssuanceViewModel(List<JsonItemSerial> serialList, List<string> orderNos, List<JsonItemOrderDetails> details)
            : this(serialList, orderNos, (JsonMobileIssuanceDetails)null)
        {
            // Setting AllDetails makes ClearData reload by order lines; OrderNo stays null here,
            // so the receiving query is chosen. IssuanceDetail is null for this constructor.
            AllDetails = new ObservableCollection<JsonItemOrderDetails>(details);
        }

        /// <summary>
        /// The serials of the ticked lines of one order, for picking.
        /// </summary>
        public IssuanceViewModel(List<JsonItemSerial> serialList, List<JsonItemOrderDetails> details, string orderNo)
            : this(serialList, new List<string> { orderNo }, details)
        {
            // A non-null OrderNo switches ClearData to the picking query and is the order
            // UploadData posts picked serials to.
            OrderNo = orderNo;
        }

        /// <summary>
        /// For the C72 the trigger arrives as a "KeyboardListener" message rather than through
        /// HHTriggerEvent; "TRUE" starts inventory, any other value stops it, and both are ignored
        /// while rfidModelC is not connected.
        /// </summary>
        private void SubscribeKeyboard()
        {
            if (GlobalVariables.DeviceModel == DeviceModel.ChainwayC72)
            {
                MessagingCenter.Subscribe<IKeyboardListener, string>(this, "KeyboardListener", (sender, args) =>
                {
                    if (rfidModelC.isConnected)
                    {
                        if (args == "TRUE")
                        {
                            PerformInventory();

                            ListAvailable = true;
                            HintAvailable = false;
                            TempScanAvailable = false;
                        }
                        else
                        {
                            StopInventory();
                        }                      
                    }
                });
            }
        }

        /// <summary>
        /// Serialises tag batches from both readers so removals from AllSerials and additions to
        /// ScannedSerials do not interleave. SearchItem contains no await, so its whole body runs
        /// inside this lock.
        /// </summary>
        private object _tagreadlock = new object();
        public override void TagReadEvent(TagData[] aryTags)
        {
            // While barcode scanning is on, RFID reads are dropped.
            if (ScanBarcode)
            {
                return;
            }

            lock (_tagreadlock)
            {
                for (int nIndex = 0; nIndex < aryTags.Length; nIndex++)
                {
                    Console.WriteLine("Tag ID " + aryTags[nIndex].TagID);
                    string tagId = aryTags[nIndex].TagID;

                    SearchItem(tagId, null);
                }
            }
        }

        /// <summary>
        /// Same handling as the Zebra overload, but the C72 tag identifier is its EPC.
        /// </summary>
        public override void TagReadEvent(TagDataC72[] aryTags)
        {
            if (ScanBarcode)
            {
                return;
            }

            lock (_tagreadlock)
            {
                for (int nIndex = 0; nIndex < aryTags.Length; nIndex++)
                {
                    Console.WriteLine("Tag ID " + aryTags[nIndex].EPC);
                    string tagId = aryTags[nIndex].EPC;

                    SearchItem(tagId, null);
                }
            }
        }

        /// <summary>
        /// Press starts inventory and switches the view to the list; release stops it.
        /// PerformInventory ignores a repeated press while inventory is already running.
        /// </summary>
        public override void HHTriggerEvent(Boolean pressed)
        {
            if (pressed)
            {
                PerformInventory();

                ListAvailable = true;
                HintAvailable = false;
                TempScanAvailable = false;
            }
            else
            {
                StopInventory();
            }
        }

        /// <summary>
        /// Synchronized locks on this instance, so a stop and a start arriving from trigger and
        /// message callbacks never run at the same time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void StopInventory()
        {
            if (GlobalVariables.DeviceModel == DeviceModel.ZebraTC20)
            {
                rfidModel.StopInventory();
            }
            else
            {
                rfidModelC.StopInventory();
            }

            if (aTimer != null)
            {
                aTimer.Stop();
                aTimer.Dispose();
            }

            _IsStarted = false;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void PerformInventory()
        {
            if (_IsStarted)
            {
                return;
            }

            // _startTime is taken only on the first start of this instance; StopInventory does not
            // reset _firstStarted, so later restarts keep the original time.
            if (_firstStarted == false)
            {
                _startTime = DateTime.Now;
                _firstStarted = true;
            }

            if (GlobalVariables.DeviceModel == DeviceModel.ZebraTC20)
            {
                rfidModel.PerformInventory();
            }
            else
            {
                rfidModelC.PerformInventory();
            }

            _IsStarted = true;
        }

        public override void ReaderConnectionEvent(bool connection)
        {
            base.ReaderConnectionEvent(connection);

            updateHints();

            // On connection the reader power is configured with true for whichever device model is
            // in use; any timer is stopped whether the reader connected or disconnected.
            if (connection)
            {
                if (GlobalVariables.DeviceModel == DeviceModel.ZebraTC20)
                {
                    rfidModel.ConfigureReaderPower(true);
                }
                else
                {
                    rfidModelC.ConfigureReaderPower(true);
                }
            }

            if (aTimer != null)
            {
                aTimer.Stop();
                aTimer.Dispose();
            }
        }

        /// <summary>
        /// Treats AllSerials.Count == 0 as every expected serial having been scanned: the list is
        /// hidden, the connection text is shown and, if connected, reader power is configured with
        /// false. Otherwise the list replaces the temporary scan view.
        /// </summary>
        private void updateHints()
        {
            if (AllSerials.Count == 0)
            {
                ListAvailable = false;
                ReaderConnection = isConnected ? "Connected" : "Not connected";

                if (isConnected)
                {
                    if (GlobalVariables.DeviceModel == DeviceModel.ZebraTC20)
                    {
                        rfidModel.ConfigureReaderPower(false);
                    }
                    else
                    {
                        rfidModelC.ConfigureReaderPower(false);
                    }
                }
            }
            else
            {
                ListAvailable = true;
                TempScanAvailable = false;
            }
        }

        /// <summary>
        /// Buffers a raw read in TempTags as a TagItem with quantity 1; any exception is shown to
        /// the user as an alert.
        /// </summary>
        private async void AddTags(string tagID)
        {
            try
            {
                if (TempTags.FirstOrDefault(x => x.ItemCode == tagID) == null)
                {
                    TagItem tag = new TagItem();
                    tag.SerialNo = tagID;
                    tag.Description = "";
                    tag.Qty = 1;

                    TempTags.Add(tag);
                }
            }
            catch (Exception ex)
            {
                await App.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }

        }

        /// <summary>
        /// Collects the serial numbers buffered in TempTags, passes them to SearchItemLive, and
        /// only after that returns empties TempTags and switches panels with SetView.
        /// </summary>
        public async Task QueryTagAsync()
        {
            try
            {
                List<string> temp = new List<string>();
                foreach (TagItem tempS in TempTags)
                {
                    temp.Add(tempS.SerialNo);
                }

                await SearchItemLive(temp);
                TempTags.Clear();

                SetView();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Receiving and Merge show the serial list, Picking shows the order details. Merge leaves
        /// ShowBtn as it was, and any other mode changes no flag.
        /// </summary>
        private void SetView()
        {
            if (GlobalVariables.OpMode == OperationMode.Receiving)
            {
                IsTemporary = false;
                IsSerial = true;
                IsDetail = false;

                ShowBtn = true;
                ShowConfirmBtn = true;
            }
            else if (GlobalVariables.OpMode == OperationMode.Picking)
            {
                IsTemporary = false;
                IsSerial = false;
                IsDetail = true;

                ShowBtn = true;
                ShowConfirmBtn = true;
            }
            else if (GlobalVariables.OpMode == OperationMode.Merge)
            {
                IsTemporary = false;
                IsSerial = true;
                IsDetail = false;

                ShowConfirmBtn = true;
            }
        }

        /// <summary>
        /// The returned task is not awaited; because SearchItem has no await, it has already run to
        /// completion when this returns.
        /// </summary>
        public void SearchSerial(string barcode)
        {
            SearchItem(barcode);
        }

        /// <summary>
        /// qty is not read. Matching is on RegradedSerialNo or EpcNo, so the same method serves
        /// typed barcodes and RFID EPCs.
        /// </summary>
        private async Task SearchItem(string tag = null, decimal? qty = null)
        {
            try
            {
                JsonItemSerial objSerial = AllSerials.FirstOrDefault(x => x.RegradedSerialNo == tag || x.EpcNo == tag);

                if (objSerial != null)
                {
                    // A matched serial is moved, so AllSerials shrinks to zero as the scan
                    // completes, which updateHints and the non-export issuance upload rely on. A
                    // later read of the same tag finds no match and takes one of the branches
                    // below.
                    AllSerials.Remove(objSerial);
                    ScannedSerials.Add(objSerial);
                }
                else if (GlobalVariables.OpMode == OperationMode.Pairing)
                {
                    // Pairing expects no serials: each new tag read is taken for the page's line.
                    var line = AllDetails.First();
                    // Reads already added are skipped by EPC, so each tag gives one serial with
                    // quantity 1, carrying the first line's order, detail and item identifiers.
                    if (ScannedSerials.All(x => x.EpcNo != tag))
                        ScannedSerials.Add(new JsonItemSerial { SerialNo = tag, EpcNo = tag, OrderId = line.OrderId, DetailId = line.DetailId, ItemMasterId = line.ItemMasterId, ItemMasterCode = line.ItemMasterCode, Qty = 1 });
                }
                else
                {
                    // IsWrong is never reset in this class once set, and WrongSerials is appended
                    // without checking for an earlier entry of the same tag.
                    IsWrong = true;
                    WrongSerials.Add(new JsonItemSerial { SerialNo = tag });
                }
            }
            catch (Exception ex)
            {
            }
        }

        private async Task SearchItemLive(List<string> tags)
        {
        }

        /// <summary>
        /// Prints only serials ticked through RowCheck. Each template code is sent
        /// GlobalSettings.LabelAmount times, and a failure breaks only that copy loop, so the next
        /// item is still tried. The returned response is that of the last print call: with two
        /// items and LabelAmount 3, a failure on the first item's first copy followed by three
        /// successes on the second returns success.
        /// </summary>
        public async Task<PrinterResponse> Print()
        {
            PrinterResponse response = new PrinterResponse();

            try
            {
                using (_Dialogs.Loading("Printing labels...", null, null, true))
                {
                    await Task.Run(async () =>
                    {
                        JsonItemPrintListResp resp = await SyncService.GetPrintingTemplate("Serial", AllSerials.Where(x => x.RowCheck).ToList(), true);

                        if (resp.Success)
                        {
                            foreach (JsonItemPrint item in resp.ItemPrintList)
                            {
                                for (int i = 0; i < GlobalSettings.LabelAmount; i++)
                                {
                                    response = await ZebraPrinterService.Print(item.PrintCode);

                                    if (!response.Success)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                response.Success = false;
                response.Message = ex.Message;
            }

            return response;
        }

        /// <summary>
        /// Returns true only after the server reports success, in which case
        /// GlobalVariables.IsPosted is also set. Failures and exceptions in the handled modes are
        /// shown to the user as an alert.
        /// </summary>
        public async Task<bool> UploadData()
        {
            var success = false;
            ResponseMessage ret = new ResponseMessage();

            try
            {
                // Picking posts the scanned serials to its order, and Pairing pairs the tags read to
                // the line. In the other modes nothing is uploaded and the method returns false.
                bool isPicking = GlobalVariables.OpMode == OperationMode.Picking || GlobalVariables.OpMode == OperationMode.TransferPicking;
                bool isPairing = GlobalVariables.OpMode == OperationMode.Pairing;
                if (GlobalVariables.OpMode == OperationMode.Issuance || isPicking || isPairing)
                {
                    if (isPairing)
                    {
                        using (_Dialogs.Loading("Uploading data to cloud...", null, null, true))
                        {
                            // Pairing posts to the order of the first line, so AllDetails must
                            // hold at least one line; First throws otherwise and the catch shows
                            // the error. The UpdateReceivingOrder result is copied into a
                            // ResponseMessage for the shared handling below.
                            var paired = await SyncService.UpdateReceivingOrder(ScannedSerials, AllDetails.First().OrderId, true);
                            ret = new ResponseMessage { Success = paired.Success, Message = paired.Message };
                        }
                    }
                    else if (isPicking)
                    {
                        using (_Dialogs.Loading("Uploading data to cloud...", null, null, true))
                            ret = await SyncService.UpdatePickingSerial(ScannedSerials, OrderNo);
                    }
                    else if (IssuanceDetail.IsExport == false)
                    {
                        // Non-export issuance accepts only a complete scan: every expected serial
                        // must have left AllSerials. IssuanceDetail is set only by the issuance
                        // constructor, so it must be non-null whenever Issuance mode reaches this
                        // branch.
                        if (AllSerials.Count == 0)
                        {
                            using (_Dialogs.Loading("Uploading data to cloud...", null, null, true))
                            {
                                await Task.Run(async () =>
                                {

                                    ret = await SyncService.UpdateDeliveryOrderBySerials(ScannedSerials, IssuanceDetail);

                                });
                            }
                        }
                        else
                        {
                            ret.Success = false;
                            ret.Message = "Scan all serials before submit";
                        }
                    }
                    else
                    {
                        // Export issuance accepts a partial scan with at least one serial. Here
                        // the loading dialog is opened inside Task.Run rather than around it as in
                        // the other branches.
                        if (ScannedSerials.Count > 0)
                        {
                            await Task.Run(async () =>
                            {
                            using (_Dialogs.Loading("Uploading data to cloud...", null, null, true))
                                {
                                    ret = await SyncService.UpdateDeliveryOrderBySerials(ScannedSerials, IssuanceDetail);
                                }
                            });
                        }
                        else
                        {
                            ret.Success = false;
                            ret.Message = "No serials has been scanned";
                        }
                    }

                    if (ret.Success)
                    {
                        await App.Current.MainPage.DisplayAlert("Success", ret.Message, "OK");

                        GlobalVariables.IsPosted = true;
                        success = true;
                    }
                    else
                    {
                        await App.Current.MainPage.DisplayAlert("Error", ret.Message, "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                await App.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }

            return success;
        }

        /// <summary>
        /// Reloads the expected serials from the server and returns true once they are replaced.
        /// ScannedSerials is cleared first, so it is empty even when the fetch fails and AllSerials
        /// keeps its old content; WrongSerials and IsWrong are left unchanged.
        /// </summary>
        public async Task<bool> ClearData()
        {
            var succ = false;

            ScannedSerials.Clear();

            try
            {
                JsonItemSerialResponse resp = new JsonItemSerialResponse();

                using (_Dialogs.Loading("Fetching issuance serials...", null, null, true))
                {
                    await Task.Run(async () =>
                    {
                        // The serials are reloaded for all order numbers given at construction,
                        // and for receiving and picking only for their lines. The two false flags
                        // are passed through as they stand.
                        resp = AllDetails == null ? await SyncService.GetMultiDeliveryOrderSerials(OrderNos, false, false)
                            : OrderNo == null ? await SyncService.GetMultiReceivingOrderSerialsByCode(OrderNos, AllDetails.ToList())
                            : await SyncService.GetPickingOrderSerialsBySku(OrderNo, AllDetails.ToList());
                    });
                }

                if (resp.Success)
                {
                    // Assigning a new collection raises the AllSerials change notification, so
                    // bound views pick up the new instance.
                    AllSerials = new ObservableCollection<JsonItemSerial>(resp.SerialNos);
                    succ = true;
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert("Error", resp.Message, "OK");
                }
            }
            catch (Exception ex)
            {
                await App.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }

            return succ;
        }

        /// <summary>
        /// These setters notify only when the collection object itself is replaced; additions and
        /// removals are reported by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<TagItem> TempTags
        {
            get { return _tempTags; }
            set
            {
                _tempTags = value;
                OnPropertyChanged("TempTags");
            }
        }

        public ObservableCollection<JsonItemSerial> AllSerials
        {
            get { return _allSerials; }
            set
            {
                _allSerials = value;
                OnPropertyChanged("AllSerials");
            }
        }

        public ObservableCollection<JsonItemOrderDetails> AllDetails
        {
            get { return _allDetails; }
            set
            {
                _allDetails = value;
                OnPropertyChanged("AllDetails");
            }
        }

        /// <summary>
        /// ScannedSerials and WrongSerials are plain lists with no change notification, so bound
        /// views are not told of additions made through them.
        /// </summary>
        public List<JsonItemSerial> ScannedSerials { get; set; }
        public bool AllSelected { get; set; }
        public List<JsonItemSerial> WrongSerials { get; set; }
        private JsonMobileIssuanceDetails IssuanceDetail { get; set; }

        protected IUserDialogs _Dialogs { get; }
        private string _connectionStatus;
        public string ReaderConnection
        {
            get { return _connectionStatus; }
            set
            {
                _connectionStatus = value;
                OnPropertyChanged("ReaderConnection");
            }
        }

        /// <summary>
        /// OrderNos is sent by ClearData for issuance and receiving reloads; OrderNo is set only by
        /// the picking constructor.
        /// </summary>
        private List<string> OrderNos { get; set; }
        private string OrderNo { get; set; }

        private bool _isSerial;
        public bool IsSerial
        {
            get { return _isSerial; }
            set
            {
                _isSerial = value;
                OnPropertyChanged("IsSerial");
            }
        }

        private bool _isDetail;
        public bool IsDetail
        {
            get { return _isDetail; }
            set
            {
                _isDetail = value;
                OnPropertyChanged("IsDetail");
            }
        }

        private bool _isTemporary;
        public bool IsTemporary
        {
            get { return _isTemporary; }
            set
            {
                _isTemporary = value;
                OnPropertyChanged("IsTemporary");
            }
        }

        private bool _showBtn { get; set; }
        public bool ShowBtn
        {
            get { return _showBtn; }
            set
            {
                _showBtn = value;
                OnPropertyChanged("ShowBtn");
            }
        }

        private bool _showConfirmBtn { get; set; }
        public bool ShowConfirmBtn
        {
            get { return _showConfirmBtn; }
            set
            {
                _showConfirmBtn = value;
                OnPropertyChanged("ShowConfirmBtn");
            }
        }

        /// <summary>
        /// These flags are plain auto-properties, so assigning them in HHTriggerEvent, the keyboard
        /// handler or updateHints raises no property change notification.
        /// </summary>
        public bool ListAvailable { get; set; }
        public bool HintAvailable { get; set; }
        public bool ScanBarcode { get; set; }
        public bool TempScanAvailable { get; set; }
        public bool IsWrong { get; set; }
    }
}
