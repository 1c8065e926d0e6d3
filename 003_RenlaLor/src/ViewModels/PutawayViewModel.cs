using JsonDataClass;
using RestSharp;
using RenlaLor.Data;
using RenlaLor.Models;
using RenlaLor.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Acr.UserDialogs;
using static RenlaLor.Data.GlobalVariables;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Collections.ObjectModel;
using RenlaLor.Views;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Com.Zebra.Rfid.Api3;


namespace RenlaLor.ViewModels
{
	/// <summary>
	/// Reader start/stop, connection changes and tag callbacks come in through the overrides of the
	/// base view model; the state is kept per instance, apart from the static string fields.
	/// </summary>
	public class PutawayViewModel : TC20BaseViewModel
	{

        /// <summary>
        /// Backing store for TempTags: raw tag IDs read in plain Putaway mode that have not yet
        /// been looked up on the server.
        /// </summary>
        private ObservableCollection<TagItem> _tempTags;
        private ObservableCollection<JsonItemSerial> _allSerials;
        private ObservableCollection<JsonItemOrderDetails> _allDetails;
        private static string _uniquetags;
        private static string _totaltags;
        private static string _totaltime;
        private System.Timers.Timer aTimer;
        /// <summary>
        /// Set only on the first PerformInventory call, guarded by _firstStarted, so later trigger
        /// presses do not reset it.
        /// </summary>
        private DateTime _startTime = new DateTime();
        private bool _firstStarted = false;
        /// <summary>
        /// True while an inventory is running; it stops repeated trigger presses from starting the
        /// reader twice.
        /// </summary>
        private bool _IsStarted = false;
        public INavigation _navigation;
        private string _connectionStatus;
        private bool _isSerial = false;
        private bool _isDetail = false;
        private bool _isTemporary = false;

        /// <summary>
        /// Serialises both TagReadEvent overloads, so batches that arrive close together do not
        /// change the serial collections at the same time.
        /// </summary>
        object _tagreadlock = new object();

        /// <summary>
        /// Used for plain Putaway into a known bin: no serials are expected, so AllSerials starts
        /// empty and fills from server lookups, and BinCode is the target for UploadData.
        /// </summary>
        public PutawayViewModel(INavigation navigation, string binCode)
        {

            AllSerials = new ObservableCollection<JsonItemSerial>();
            ScannedSerials = new List<JsonItemSerial>();
            WrongSerials = new List<JsonItemSerial>();
            TempTags = new ObservableCollection<TagItem>();
            _Dialogs = UserDialogs.Instance;
            _navigation = navigation;
            BinCode = binCode;
            SetView();

        }

        /// <summary>
        /// Used for the order-driven putaway modes: serialList is the expected set that reads are
        /// matched against, and orderNos is kept so that ClearData can fetch the remaining serials
        /// again after an upload.
        /// </summary>
        public PutawayViewModel(INavigation navigation,List<JsonItemSerial> serialList,List<JsonItemOrder> orderNos)
        {
            AllSerials = new ObservableCollection<JsonItemSerial>(serialList);
            ScannedSerials = new List<JsonItemSerial>();
            WrongSerials = new List<JsonItemSerial>();
            TempTags = new ObservableCollection<TagItem>();
            _Dialogs = UserDialogs.Instance;
            OrderNos = orderNos;
            _navigation = navigation;
            SetView();
        }

        /// <summary>
        /// Only the Chainway C72 sends its hardware key through MessagingCenter; "TRUE" means
        /// pressed and starts inventory with the list shown, and any other value stops it. Messages
        /// are ignored while the reader is disconnected.
        /// </summary>
        private void SubscribeKeyboard()
        {
            if (DeviceModel == DeviceModel.ChainwayC72)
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
        /// Zebra callback. It returns at once while ScanBarcode is set, so RFID reads do not mix
        /// with barcode scanning. It routes each TagID the same way SearchSerial does.
        /// </summary>
        public override void TagReadEvent(TagData[] aryTags)
        {
            if(ScanBarcode)
            {
                return;
            }
            lock (_tagreadlock)
            {
                for (int ctr = 0; ctr < aryTags.Length; ctr++)
                {
                    Console.WriteLine("Tag ID " + aryTags[ctr].TagID);
                    String data = aryTags[ctr].TagID;
                    if (OpMode == OperationMode.ReceivingPutaway || OpMode == OperationMode.TransferPutaway || OpMode == OperationMode.DiscrepancyPutaway)
                    {
                        // SearchItem has no await in its body, so it finishes before it returns,
                        // and the lock covers the whole match.
                        SearchItem(data);
                    }
                    else
                    {
                        AddTags(data);
                    }

                }
            }
        }

        /// <summary>
        /// Shared routing for C72 EPCs and typed barcodes. In the three order-driven modes the
        /// value is matched against the expected list; in any other mode it is queued in TempTags.
        /// </summary>
        public void SearchSerial(string barcode)
        {
            if (OpMode == OperationMode.ReceivingPutaway || OpMode == OperationMode.TransferPutaway || OpMode == OperationMode.DiscrepancyPutaway)
            {
                SearchItem(barcode);
            }
            else
            {
                AddTags(barcode);
            }
        }

        /// <summary>
        /// C72 callback: the same ScanBarcode check and lock as the Zebra overload, but it reads
        /// EPC and routes through SearchSerial.
        /// </summary>
        public override void TagReadEvent(TagDataC72[] aryTags)
        {
            if(ScanBarcode)
                { return; }

            lock (_tagreadlock)
            {
                for (int ctr = 0; ctr < aryTags.Length; ctr++)
                {
                    Console.WriteLine("Tag ID " + aryTags[ctr].EPC);
                    String data = aryTags[ctr].EPC;
                    SearchSerial(data);
                }
            }
        }

        /// <summary>
        /// Trigger pressed starts inventory and switches the view to the scan list; release stops
        /// the reader.
        /// </summary>
        public override void HHTriggerEvent(bool pressed)
        {
            if(pressed)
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
        /// Synchronized locks on this instance, so a stop cannot interleave with PerformInventory.
        /// The null-conditional calls skip the timer when none was created.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void StopInventory()
        {
            if (DeviceModel == DeviceModel.ZebraTC20)
                rfidModel.StopInventory();
            else
                rfidModelC.StopInventory();
            aTimer?.Stop();
            aTimer?.Dispose();
            _IsStarted = false;
        }

        /// <summary>
        /// Returns early if inventory is already running. Only the very first start records
        /// _startTime, so the elapsed time covers the whole session rather than the last trigger
        /// press.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void PerformInventory()
        {
            if (_IsStarted)
                return;
            if (!_firstStarted)
            {
                _startTime = DateTime.Now;
                _firstStarted = true;
            }
            if (DeviceModel == DeviceModel.ZebraTC20)
                rfidModel.PerformInventory();
            else
                rfidModelC.PerformInventory();
            _IsStarted = true;
        }

        /// <summary>
        /// updateHints runs before the power call, so when the reader is connected the final
        /// setting is the ConfigureReaderPower(true) below, even if updateHints has just set it to
        /// false for an empty serial list.
        /// </summary>
        public override void ReaderConnectionEvent(bool connection)
        {
            base.ReaderConnectionEvent(connection);
            updateHints();
            if (connection)
            {
                if (DeviceModel == DeviceModel.ZebraTC20)
                    rfidModel.ConfigureReaderPower(true);
                else
                    rfidModelC.ConfigureReaderPower(true);

            }
            aTimer?.Stop();
            aTimer?.Dispose();

        }

        /// <summary>
        /// With no serials the list is hidden and the connection text is shown, and a connected
        /// reader is set with ConfigureReaderPower(false). With serials the list is shown and the
        /// temporary scan hint is hidden.
        /// </summary>
        private void updateHints()
        {
            if (AllSerials.Count == 0)
            {
                ListAvailable = false;
                ReaderConnection = TC20BaseViewModel.isConnected ? "Connected" : "Not connected";
                if (isConnected)
                {
                    if (DeviceModel == DeviceModel.ZebraTC20)
                        rfidModel.ConfigureReaderPower(false);
                    else
                        rfidModelC.ConfigureReaderPower(false);

                }
            }
            else
            {
                ListAvailable = true;
                TempScanAvailable = false;
            }

        }
        /// <summary>
        /// Switches the view to the temporary tag list and adds the tag once. For example, reading
        /// "E1" twice leaves a single TagItem with Qty 1. Errors are shown as an alert, not thrown.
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
                    TagItem item = new TagItem();
                    item.SerialNo = tagID;
                    item.Description = "";
                    item.Qty = 1;
                    TempTags.Add(item);
                }
            }
            catch (Exception ex)
            {

                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }

        }

        /// <summary>
        /// Sends every SerialNo from TempTags in one batch to SearchItemLive, then empties TempTags
        /// and returns to the serial view. If anything throws, the caller gets the ResponseMessage
        /// as it stood when the exception occurred.
        /// </summary>
        public async Task<ResponseMessage> QueryTagAsync()
        {
            ResponseMessage resp = new ResponseMessage();
            try
            {

                List<string> items = new List<string>();

                foreach (var item in TempTags)
                {
                    items.Add(item.SerialNo);
                }
                resp = await SearchItemLive(items);

                TempTags.Clear();
                SetView();
            }
            catch
            {

            }
            return resp;
        }

        /// <summary>
        /// Default view: the serial list with its button, and the temporary and detail panels
        /// hidden. The constructors, QueryTagAsync and ClearData all return to this view.
        /// </summary>
        private void SetView()
        {
            IsTemporary = false;
            IsSerial = true;
            IsDetail = false;
            ShowBtn = true;
        }

        /// <summary>
        /// A tag matches when it equals either the RegradedSerialNo or the EpcNo of an expected
        /// serial. The match moves from AllSerials to ScannedSerials, so the remaining list shows
        /// what is still to be scanned. Unmatched tags are recorded in WrongSerials with only
        /// SerialNo set, and IsWrong is raised.
        /// </summary>
        private async Task SearchItem(string tag,decimal? qty = null)
        {
            {

                try
                {
                    var einv = AllSerials.FirstOrDefault(x => x.RegradedSerialNo == tag || x.EpcNo == tag);
                    if (einv != null)
                    {
                        AllSerials.Remove(einv);
                        ScannedSerials.Add(einv);    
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
        }
        /// <summary>
        /// Only Putaway mode does a lookup; in other modes the default ResponseMessage is returned
        /// unchanged. Exceptions become Success false with the exception message.
        /// </summary>
        private async Task<ResponseMessage> SearchItemLive(List<string> tags)
        {
            JsonItemSerialResponse response = new JsonItemSerialResponse();
            var resMsg = new ResponseMessage();
            try
            {
                if(OpMode == OperationMode.Putaway)
                {
                    // Looks up serials by EPC on the server; the boolean argument is passed
                    // through as given.
                    response = await SyncService.GetSerialByEpcList(tags,true);
                    if (response.Success)
                    {
                        foreach (var serial in response.SerialNos)
                        {
                            // Skips serials already in ScannedSerials by SerialNo, so querying the
                            // same tags twice does not add them twice to either list. For example,
                            // if response has X and Y and X was scanned before, only Y is added.
                            if(ScannedSerials.FirstOrDefault(x=> x.SerialNo == serial.SerialNo) == null)
                            {
                                ScannedSerials.Add(serial);
                                AllSerials.Add(serial);
                            }
                           
                        }

                        // Serials the server could not resolve go into WrongSerials; the overall
                        // result is still Success.
                        if(response.InvalidSerialNos.Count > 0)
                          WrongSerials.AddRange(response.InvalidSerialNos);

                        resMsg.Success = true;
                    }
                    else
                    {
                        resMsg.Success = response.Success;
                        resMsg.Message = response.Message;
                    }

                }
              
            }
            catch (Exception ex)
            {
                resMsg.Success = false;
                resMsg.Message = ex.Message;
            }

            return resMsg;
        }

        /// <summary>
        /// Nothing is uploaded while ScannedSerials is empty. succ changes only through ClearData,
        /// so the returned value tells whether the reset or reload after a successful upload
        /// worked; a failed upload or an exception still returns true.
        /// </summary>
        public async Task<bool> UploadData()
        {
            ResponseMessage resMsg = new ResponseMessage();
            bool succ = true;
            try
            {

                
                if (ScannedSerials.Count > 0)
                {

                    if (OpMode == OperationMode.Putaway)
                    {
                        
                        // The loading dialog is disposed only after the Task.Run finishes, and
                        // resMsg is read only after that await, so it holds the server reply.
                        using (_Dialogs.Loading("Uploading data to cloud...", null, null, true))
                        {
                            await Task.Run(async () =>
                            {
                                resMsg = await SyncService.UpdateSerialBin(ScannedSerials, BinCode);


                            });
                        }

                        string msg = resMsg.Message;
                        if (resMsg.Success)
                        {
                            await Application.Current.MainPage.DisplayAlert("Success", msg, "OK");
                            GlobalVariables.IsPosted = true;
                            succ = await ClearData();
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Error", msg, "OK");
                        }
                    }
                    else if (OpMode == OperationMode.ReceivingPutaway || OpMode == OperationMode.TransferPutaway || OpMode == OperationMode.DiscrepancyPutaway)
                    {
                        // Opens a bin scan page that lists the suggested location of each scanned
                        // serial, and waits for PageClosedTask; if it yields false, nothing is
                        // uploaded.
                        BarcodeScanPage page = new BarcodeScanPage(ScannedSerials.Select(x => x.SuggestedLocations).ToList());
                        await _navigation.PushAsync(page);

                        if (await page.PageClosedTask)
                        {
                            // The scanned value becomes BinCode for the transfer and discrepancy
                            // uploads. Receiving uses the page's numeric BinId instead.
                            BinCode = page.Serial;


                            if (OpMode == OperationMode.ReceivingPutaway)
                            {


                                using (_Dialogs.Loading("Uploading data to cloud...", null, null, true))
                                {
                                    await Task.Run(async () =>
                                    {
                                        resMsg = await SyncService.UpdateSerialBin(ScannedSerials, page.BinId.ToString());

                                    });
                                }
                            }
                            else if (OpMode == OperationMode.TransferPutaway)
                            {

                                using (_Dialogs.Loading("Uploading data to cloud...", null, null, true))
                                {
                                    await Task.Run(async () =>
                                    {
                                        resMsg = await SyncService.UpdateDeliveryOrderSerialBin(ScannedSerials, BinCode);

                                    });
                                }
                            }
                            else if (OpMode == OperationMode.DiscrepancyPutaway)
                            {

                                using (_Dialogs.Loading("Uploading data to cloud...", null, null, true))
                                {
                                    await Task.Run(async () =>
                                    {
                                        resMsg = await SyncService.UpdateDiscrepancyOrderSerialBin(ScannedSerials, BinCode);


                                    });
                                }

                            }



                            string msg = resMsg.Message;
                            if (resMsg.Success)
                            {
                                await Application.Current.MainPage.DisplayAlert("Success", msg, "OK");
                                GlobalVariables.IsPosted = true;
                                succ = await ClearData();
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("Error", msg, "OK");
                            }

                        }
                    }

                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "No serials scanned", "OK");
                }

            }
            catch (Exception ex)
            {

                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
            return succ;
        }

        /// <summary>
        /// ScannedSerials is always emptied first. Putaway then also clears the temporary and
        /// expected lists in place. The order-driven modes instead replace AllSerials with what the
        /// server still lists for OrderNos, which raises AllSerials change notification for the
        /// bound list. Any failure shows an alert.
        /// </summary>
        public async Task<bool> ClearData()
        {
            bool succ = true;
            try
            {
                ScannedSerials.Clear();
                if (OpMode == OperationMode.Putaway)
                {
                    TempTags.Clear();
                    AllSerials.Clear();
                }
                else if (OpMode == OperationMode.ReceivingPutaway)
                {
                    JsonItemSerialResponse response = new JsonItemSerialResponse();
                    using (_Dialogs.Loading("Fetching putaway serials...", null, null, true))
                    {
                        await Task.Run(async () =>
                        {
                            // Receiving orders are looked up by OrderId, while transfer and
                            // discrepancy orders use OrderNo; the flag arguments differ per call
                            // and are passed as given.
                            response = await SyncService.GetMultiReceivingOrderSerials(OrderNos.Select(x => x.OrderId.ToString()).ToList(), false, false);
                        });
                    }
                    if (response.Success)
                    {
                        AllSerials = new ObservableCollection<JsonItemSerial>(response.SerialNos);
                        // Only in Receiving mode does an empty reload return false, which tells
                        // the caller that nothing is left to put away.
                        if (AllSerials.Count == 0)
                        {
                            succ = false;
                            
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", response.Message, "OK");
                        succ = false;
                    }

                }
                else if (OpMode == OperationMode.TransferPutaway)
                {
                    JsonItemSerialResponse response = new JsonItemSerialResponse();
                    using (_Dialogs.Loading("Fetching putaway serials...", null, null, true))
                    {
                        await Task.Run(async () =>
                        {

                            response = await SyncService.GetMultiDeliveryOrderSerials(OrderNos.Select(x => x.OrderNo).ToList(), false, true);
                        });
                    }
                    if (response.Success)
                    {
                        AllSerials = new ObservableCollection<JsonItemSerial>(response.SerialNos);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", response.Message, "OK");
                        succ = false;
                    }

                }
                else if (OpMode == OperationMode.DiscrepancyPutaway)
                {
                    JsonItemSerialResponse response = new JsonItemSerialResponse();
                    using (_Dialogs.Loading("Fetching putaway serials...", null, null, true))
                    {
                        await Task.Run(async () =>
                        {

                            response = await SyncService.GetMultiDiscrepancyOrderSerials(OrderNos.Select(x => x.OrderNo).ToList(), false);
                        });
                    }
                    if (response.Success)
                    {
                        AllSerials = new ObservableCollection<JsonItemSerial>(response.SerialNos);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", response.Message, "OK");
                        succ = false;
                    }

                }
                SetView();
            }
            catch (Exception ex)
            {

                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }

            return succ;

        }




        #region Properties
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
        /// Serials confirmed by a scan or a server lookup; this is what UploadData sends. It is a
        /// plain List, so changes to it raise no collection events.
        /// </summary>
        public List<JsonItemSerial> ScannedSerials { get; set; }
        /// <summary>
        /// Tags that matched nothing, kept for display. Nothing in this class clears this list.
        /// </summary>
        public List<JsonItemSerial> WrongSerials { get; set; }

        protected IUserDialogs _Dialogs { get; }

        public string ReaderConnection
        {
            get { return _connectionStatus; }
            set
            {
                _connectionStatus = value;
                OnPropertyChanged("ReaderConnection");

            }
        }

        string OrderNo { get; set; }

        public bool IsSerial
        {
            get { return _isSerial; }
            set
            {
                _isSerial = value;
                OnPropertyChanged("IsSerial");

            }
        }

        public bool IsDetail
        {
            get { return _isDetail; }
            set
            {
                _isDetail = value;
                OnPropertyChanged("IsDetail");

            }
        }
        public bool IsTemporary
        {
            get { return _isTemporary; }
            set
            {
                _isTemporary = value;
                OnPropertyChanged("IsTemporary");

            }
        }

        string _binCode { get; set; }
        /// <summary>
        /// Target bin. Set by the bin constructor for Putaway, and replaced by the scanned bin in
        /// the order-driven upload path.
        /// </summary>
        public string BinCode
        {
            get { return _binCode; }
            set
            {
                _binCode = value;
                OnPropertyChanged("BinCode");

            }
        }

        bool _showBtn { get; set; }
        public bool ShowBtn
        {
            get { return _showBtn; }
            set
            {
                _showBtn = value;
                OnPropertyChanged("ShowBtn");

            }
        }

        bool _showConfirmBtn { get; set; }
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

        /// <summary>
        /// While true, both TagReadEvent overloads drop RFID reads so that a barcode scan is not
        /// mixed with tag reads.
        /// </summary>
        public bool ScanBarcode { get; set; }

        public bool TempScanAvailable { get; set; }
        public bool IsWrong { get; set; }

        #endregion

        /// <summary>
        /// Set only by the order-based constructor; ClearData reads it to reload serials in the
        /// Receiving, Transfer and Discrepancy modes.
        /// </summary>
        List<JsonItemOrder> OrderNos { get; set; }
    }
}
