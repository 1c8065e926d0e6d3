/*
 * A disposal screen's state, with two modes chosen by GlobalVariables.OpMode and by which
 * constructor is used. In UpdateDisposal, each tag or barcode read is matched against the order's
 * expected serials: a match moves from AllSerials to ScannedSerials, and a miss is added to
 * WrongSerials. In other modes, reads collect in TempTags. QueryTagAsync then resolves them
 * through SyncService into ScannedSerials and AllSerials. UploadData sends ScannedSerials, with
 * either the chosen Reason or OrderNo, and ClearData resets the lists after a successful post.
 */
using Acr.UserDialogs;
using Com.Zebra.Rfid.Api3;
using JsonDataClass;
using Plugin.Media;
using RenlaLor.Data;
using RenlaLor.Models;
using RenlaLor.Services;
using RenlaLor.ViewModels;
using RenlaLor.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.Forms;

namespace RenlaLor.ViewModels
{
    public class DisposalViewModel : TC20BaseViewModel
    {
        /// <summary>
        /// Raw tag IDs or barcodes waiting for a server lookup, kept unique by SerialNo in AddTags.
        /// </summary>
        ObservableCollection<TagItem> _tempTags;
        /// <summary>
        /// In update mode, the expected serials not yet scanned. In other modes, the serials
        /// resolved by SearchItemLive, which are the same objects that sit in ScannedSerials.
        /// </summary>
        ObservableCollection<JsonItemSerial> _allSerials;
        ObservableCollection<JsonItemOrderDetails> _allDetails;
        List<string> _reasons;
        public INavigation _navigation;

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
            get
            {
                return _allDetails;
            }
            set
            {
                _allDetails = value;
                OnPropertyChanged("AllDetails");
            }
        }

        /// <summary>
        /// The serials that UploadData sends. SearchItem and SearchItemLive both fill it, and
        /// ClearData empties it.
        /// </summary>
        public List<JsonItemSerial> ScannedSerials { get; set; }
        /// <summary>
        /// Tags that matched no expected serial, plus the invalid serials the lookup service
        /// reports. Entries are appended without a duplicate check.
        /// </summary>
        public List<JsonItemSerial> WrongSerials { get; set; }
        public List<string> Reasons
        {
            get { return _reasons; }
            set
            {
                _reasons = value;
                OnPropertyChanged("Reasons");
            }
        }
        /// <summary>
        /// Must be non-empty before UploadData will post in CreateDisposal mode.
        /// </summary>
        public string Reason { get; set; }

        static string _uniquetags;
        static string _totaltags;
        static string _totaltime;

        protected IUserDialogs _Dialogs { get; }
        private System.Timers.Timer aTimer;
        /// <summary>
        /// Set only once, by the first PerformInventory, because _firstStarted stays true
        /// afterwards.
        /// </summary>
        private DateTime _startTime;
        private bool _firstStarted;
        /// <summary>
        /// True while an inventory is running. PerformInventory checks it so that a second trigger
        /// press does not start the reader again.
        /// </summary>
        private bool _IsStarted;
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

        private bool _isCreate;
        public bool IsCreate
        {
            get
            {
                return _isCreate;
            }
            set
            {
                _isCreate = value;
                OnPropertyChanged("IsCreate");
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
        public bool ListAvailable { get; set; }
        public bool HintAvailable { get; set; }
        private bool _scanBarcode { get; set; }
        public bool ScanBarcode
        {
            get { return _scanBarcode; }
            set
            {
                _scanBarcode = value;
                OnPropertyChanged("ScanBarcode");
            }
        }

        public bool TempScanAvailable { get; set; }
        public bool IsWrong { get; set; }

        /// <summary>
        /// Guards the tag loops in both TagReadEvent overloads. It is a different lock from the one
        /// that MethodImplOptions.Synchronized takes on PerformInventory and StopInventory.
        /// </summary>
        private Object _tagreadlock = new Object();

        /// <summary>
        /// Update-mode constructor: serialList seeds AllSerials with the serials the order expects.
        /// SetView then shows the serial list.
        /// </summary>
        public DisposalViewModel(INavigation navigation, string orderNo, List<JsonItemSerial> serialList)
        {
            AllSerials = new ObservableCollection<JsonItemSerial>(serialList);
            ScannedSerials = new List<JsonItemSerial>();
            WrongSerials = new List<JsonItemSerial>();
            TempTags = new ObservableCollection<TagItem>();
            OrderNo = orderNo;
            _Dialogs = UserDialogs.Instance;
            _navigation = navigation;
            SetView();
        }

        /// <summary>
        /// Create-mode constructor: AllSerials starts empty and OrderNo stays null. Reasons
        /// supplies the choices that are bound to Reason.
        /// </summary>
        public DisposalViewModel(INavigation navigation, List<string> reasons)
        {
            AllSerials = new ObservableCollection<JsonItemSerial>();
            ScannedSerials = new List<JsonItemSerial>();
            WrongSerials = new List<JsonItemSerial>();
            TempTags = new ObservableCollection<TagItem>();
            _Dialogs = UserDialogs.Instance;
            _navigation = navigation;
            Reasons = reasons;
            SetView();
        }

        /// <summary>
        /// On the ChainwayC72 model, turns "KeyboardListener" messages into trigger actions, as
        /// HHTriggerEvent does. An argument of "TRUE" starts inventory and anything else stops it.
        /// Messages are ignored while rfidModelC is not connected.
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
        /// Handles reads from the default reader's tag type. Each TagID goes to SearchItem in
        /// update mode and to AddTags otherwise, one tag at a time under _tagreadlock.
        /// </summary>
        public override void TagReadEvent(TagData[] aryTags)
        {
            // While barcode entry is active, RFID reads are dropped entirely so that they do not
            // mix with barcode input.
            if (ScanBarcode)
            {
                return;
            }

            lock (_tagreadlock)
            {
                for (int i = 0; i < aryTags.Length; i++)
                {
                    Console.WriteLine("Tag ID " + aryTags[i].TagID);
                    var result = aryTags[i].TagID;
                    if (GlobalVariables.OpMode == OperationMode.UpdateDisposal)
                    {
                        SearchItem(result);
                    }
                    else
                    {
                        AddTags(result);
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for a barcode or an EPC string. It routes the value exactly as a tag read
        /// would, so manual and RFID input end up in the same lists.
        /// </summary>
        public void SearchSerial(string barcode)
        {
            if (GlobalVariables.OpMode == OperationMode.UpdateDisposal)
            {
                SearchItem(barcode);
            }
            else
            {
                AddTags(barcode);
            }
        }

        /// <summary>
        /// Handles the C72 reader's tag type. It routes each EPC through SearchSerial, which
        /// applies the same mode check as the other overload.
        /// </summary>
        public override void TagReadEvent(TagDataC72[] aryTags)
        {
            if (ScanBarcode)
            {
                return;
            }

            lock (_tagreadlock)
            {
                for (int i = 0; i < aryTags.Length; i++)
                {
                    Console.WriteLine("Tag ID " + aryTags[i].EPC);
                    var result = aryTags[i].EPC;
                    SearchSerial(result);
                }
            }
        }

        /// <summary>
        /// A press starts inventory and switches the view to the list, hiding the hint and the
        /// temporary-scan panel. Releasing the trigger stops inventory.
        /// </summary>
        public override void HHTriggerEvent(bool pressed)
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
        /// Synchronized on the instance, so a stop cannot interleave with a concurrent
        /// PerformInventory. It picks rfidModel for the default device model and rfidModelC for any
        /// other.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        void StopInventory()
        {
            if (GlobalVariables.DeviceModel == DeviceModel.Default)
            {
                rfidModel.StopInventory();
            }
            else
            {
                rfidModelC.StopInventory();
            }
            // The null-conditional calls make this a no-op when no timer has been assigned.
            aTimer?.Stop();
            aTimer?.Dispose();
            _IsStarted = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        void PerformInventory()
        {
            // A repeated start request is ignored while one is already running. StopInventory
            // clears this flag again.
            if (_IsStarted) { return; }

            if (_firstStarted == false)
            {
                _startTime = DateTime.Now;
                _firstStarted = true;
            }
            if (GlobalVariables.DeviceModel == DeviceModel.Default)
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
            // The base handler runs first, so isConnected is up to date before updateHints reads
            // it.
            base.ReaderConnectionEvent(connection);
            updateHints();
            if (connection)
            {
                if (GlobalVariables.DeviceModel == DeviceModel.Default)
                {
                    // On connect this runs after updateHints, so ConfigureReaderPower(true) is the
                    // last power setting applied, even when updateHints has just applied false for
                    // an empty list.
                    rfidModel.ConfigureReaderPower(true);
                }
                else
                {
                    rfidModelC.ConfigureReaderPower(true);
                }
            }
            aTimer?.Stop();
            aTimer?.Dispose();
        }
        /// <summary>
        /// Chooses the view state from AllSerials. When the list is empty, the list is hidden, the
        /// connection text is shown and the reader power is configured with false. Otherwise the
        /// list is shown and the temporary-scan panel is hidden.
        /// </summary>
        private void updateHints()
        {
            if (AllSerials.Count == 0)
            {
                ListAvailable = false;
                ReaderConnection = isConnected ? "Connected" : "Not connected";

                if (isConnected)
                {
                    if (GlobalVariables.DeviceModel == DeviceModel.Default)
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
        /// Switches the view to the temporary tag list and adds the tag only if no entry has the
        /// same SerialNo. For example, reading one EPC three times leaves a single TagItem with Qty
        /// 1. Any exception is shown in an alert rather than thrown, because the method is async
        /// void and its callers cannot await it.
        /// </summary>
        private async void AddTags(string tagID)
        {
            try
            {
                ShowBtn = false;
                IsSerial = false;
                IsTemporary = true;

                if (TempTags.FirstOrDefault(x => x.SerialNo == tagID) == null)
                {
                    TagItem itm = new TagItem();
                    itm.SerialNo = tagID;
                    itm.Description = "";
                    itm.Qty =  1;
                    TempTags.Add(itm);
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Sends every collected temporary tag to the server in one lookup. On success it clears
        /// TempTags and returns to the serial view. If the lookup throws, the error becomes a
        /// failed ResponseMessage, and TempTags is left intact so the same tags can be queried
        /// again.
        /// </summary>
        public async Task<ResponseMessage> QueryTagAsync()
        {
            var response = new ResponseMessage();
            try
            {
                var tags = new List<string>();
                foreach (var tag in TempTags)
                {
                    tags.Add(tag.SerialNo);
                }
                response = await SearchItemLive(tags);
                TempTags.Clear();
                SetView();
            }
            catch (Exception ex)
            {
                response.Success = false;
                response.Message = ex.Message;
            }
            return response;
        }

        private void SetView()
        {
            if (GlobalVariables.OpMode == OperationMode.CreateDisposal)
            {
                IsCreate = true;
            }
            IsTemporary = false;
            IsSerial = true;
            ShowBtn = true;
        }

        /// <summary>
        /// Opens the camera page with the item's current Images and waits for PageClosedTask. The
        /// result is stored only when that task returns true. The item is looked up in AllSerials,
        /// so a serial that SearchItem has already moved to ScannedSerials is not found and nothing
        /// happens.
        /// </summary>
        public async void TakePhoto(JsonItemSerial serial)
        {
            var scannedItem = AllSerials.FirstOrDefault(x => x.SerialNo == serial.SerialNo);
            if (scannedItem != null)
            {
                CameraPage page = new CameraPage(scannedItem.Images);
                await _navigation.PushAsync(page);
                var closedPage = await page.PageClosedTask;
                var str = page.ImageStr;
                if (closedPage == true)
                {
                    // In create mode the AllSerials item is the same object that is held in
                    // ScannedSerials, so the image set here is seen by the Images check in
                    // UploadData.
                    scannedItem.Images = str;
                }
            }
        }

        /// <summary>
        /// Matches a read against the remaining expected serials by either SerialNo or EpcNo. A hit
        /// is moved from AllSerials to ScannedSerials, so reading the same tag again no longer
        /// matches and is recorded in WrongSerials. The qty argument is not read.
        /// </summary>
        private async Task SearchItem(string tag, decimal? qty = null)
        {
            try
            {
                var firstFetch = AllSerials.FirstOrDefault(x => x.SerialNo == tag || x.EpcNo == tag);
                if (firstFetch != null)
                {
                    AllSerials.Remove(firstFetch);
                    ScannedSerials.Add(firstFetch);
                }
                else
                {
                    IsWrong = true;
                    WrongSerials.Add(new JsonItemSerial { SerialNo = tag });
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Resolves EPCs to serials through SyncService. Each serial whose SerialNo is not yet in
        /// ScannedSerials is added to both ScannedSerials and AllSerials, and invalid serials are
        /// appended to WrongSerials. A service failure copies its Success and Message into the
        /// result, while an exception propagates to QueryTagAsync.
        /// </summary>
        private async Task<ResponseMessage> SearchItemLive(List<string> tags)
        {
            var resp = new JsonItemSerialResponse();
            var response = new ResponseMessage();
            try
            {
                resp = await SyncService.GetSerialByEpcList(tags);
                if (resp.Success)
                {
                    foreach (var serial in resp.SerialNos)
                    {
                        var exists = ScannedSerials.FirstOrDefault(x => x.SerialNo == serial.SerialNo);
                        if (exists == null)
                        {
                            ScannedSerials.Add(serial);
                            AllSerials.Add(serial);
                        }
                    }
                    if(resp.InvalidSerialNos.Count > 0)
                    {
                        WrongSerials.AddRange(resp.InvalidSerialNos);
                    }
                    response.Success = true;
                }
                else
                {
                    response.Success = resp.Success;
                    response.Message = resp.Message;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return response;
        }

        /// <summary>
        /// Posts ScannedSerials and returns true only when the server accepts the data and
        /// ClearData succeeds. Every other outcome, including a cancelled image prompt, shows an
        /// alert or simply returns false.
        /// </summary>
        public async Task<bool> UploadData()
        {
            bool success = false;
            ResponseMessage ret = new ResponseMessage();
            try
            {
                if (GlobalVariables.OpMode == OperationMode.CreateDisposal)
                {
                    // Create mode needs at least one scanned serial and a selected Reason before
                    // anything is sent.
                    if (ScannedSerials.Count > 0 && !string.IsNullOrEmpty(Reason))
                    {
                        // A serial with null Images triggers a confirmation first. Answering No
                        // returns false without uploading.
                        if (ScannedSerials.Any(x => x.Images == null))
                        {
                            var answer = await Application.Current.MainPage.DisplayAlert("Alert", $"Some of the serials dont have images. Wish to continue?", "Yes", "No");
                            if (!answer)
                            {
                                return success;
                            }
                            else
                            {
                                // The loading dialog stays up until the awaited Task.Run finishes,
                                // so ret has been assigned before its Success is checked below.
                                using (_Dialogs.Loading("Uploading data to cloud...", null, null, true))
                                {
                                    await Task.Run(async () =>
                                    {
                                        ret = await SyncService.CreateDisposalOrder(ScannedSerials, Reason);
                                    });
                                }
                                if (ret.Success)
                                {
                                    await Application.Current.MainPage.DisplayAlert("Success", ret.Message, "OK");
                                    // IsPosted is set only after a successful post, before the
                                    // local lists are cleared.
                                    GlobalVariables.IsPosted = true;
                                    success = await ClearData();
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert("Alert", ret.Message, "OK");
                                }
                            }
                        }
                        else
                        {

                            using (_Dialogs.Loading("Uploading data to cloud...", null, null, true))
                            {
                                await Task.Run(async () =>
                                {
                                    ret = await SyncService.CreateDisposalOrder(ScannedSerials, Reason);
                                });
                            }
                            if (ret.Success)
                            {
                                await Application.Current.MainPage.DisplayAlert("Success", ret.Message, "OK");
                                GlobalVariables.IsPosted = true;
                                success = await ClearData();
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("Alert", ret.Message, "OK");
                            }
                        }
                    }
                    else
                    {
                        // Reason is checked first, so when both the reason and the scans are
                        // missing, only the reason error is shown.
                        if (string.IsNullOrEmpty(Reason))
                        {
                            await Application.Current.MainPage.DisplayAlert("Error", $"Reason is not selected", "OK");
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Error", $"No serials has been scanned", "OK");
                        }
                    }
                }
                else
                {
                    // Update mode needs no Reason. It posts the scanned serials against OrderNo
                    // from the update-mode constructor.
                    if (ScannedSerials.Count > 0)
                    {
                        using (_Dialogs.Loading("Uploading data to cloud...", null, null, true))
                        {
                            await Task.Run(async () =>
                            {
                                ret = await SyncService.UpdateDisposalOrder(OrderNo, ScannedSerials);
                            });
                        }
                        if (ret.Success)
                        {
                            await Application.Current.MainPage.DisplayAlert("Success", ret.Message, "OK");
                            GlobalVariables.IsPosted = true;
                            success = await ClearData();
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Error", ret.Message, "OK");
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", $"No serials has been scanned", "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
            return success;
        }

        /// <summary>
        /// Empties the temporary tags, the remaining or resolved serials and the scanned serials,
        /// then restores the serial view through SetView. WrongSerials is not cleared here. It
        /// returns true unless clearing throws, in which case the error is shown and false is
        /// returned.
        /// </summary>
        public async Task<bool> ClearData()
        {
            bool succ = false;
            ScannedSerials.Clear();
            try
            {
                TempTags.Clear();
                AllSerials.Clear();
                ScannedSerials.Clear();
                succ = true;
                SetView();
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
            return succ;
        }
    }
}
