/*
 * Drives an RFID or barcode unpair screen for one order. The constructor picks the scan mode from
 * reader availability, GetData loads the order's paired SKU details, and RFID reads arrive through
 * TagReadEvent into CheckScan and AddScan. AddScan only matches EPCs against SelectedOrderDetail,
 * so a detail with a positive DetailId must be assigned before any scan counts. Matched serials
 * collect in ScannedSerialList, which Submit sends back as that detail's serial list, and ClearAll
 * resets scans and selection. The handheld trigger starts and stops reader inventory, and
 * _IsStarted blocks a second start.
 */
using Acr.UserDialogs;
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using JsonDataClass.HHT;
using JsonResponse = JsonDataClass.Dorvanix.V2.JsonResponse;
using JsonDataClass.Dorvanix.V2;
using Com.Zebra.Rfid.Api3;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace RenlaLor.ViewModels
{
    public class RfidUnpairViewModel : TC20BaseViewModel
    {
        protected IUserDialogs _Dialogs { get; }
        /// <summary>
        /// Replaced by GetData only when the service reports success; otherwise it keeps its
        /// previous contents.
        /// </summary>
        public List<JsonSKU> OrderDetailList;
        /// <summary>
        /// Scans are ignored until this holds a detail whose DetailId is above zero; Submit
        /// overwrites its OrderSerialList.
        /// </summary>
        public JsonSKU SelectedOrderDetail;
        /// <summary>
        /// Holds every new EPC seen while a detail is selected, matched or not, so AddScan skips
        /// repeats of either kind.
        /// </summary>
        public List<string> ScannedEpcList;
        public ulong SelectedOrderId { get; set; }
        private string _selectedOrderNo { get; set; }
        public string SelectedOrderNo
        {
            get => _selectedOrderNo;
            set
            {
                _selectedOrderNo = value;
                OnPropertyChanged("SelectedOrderNo");
            }
        }
        public ulong SelectedItemMasterId { get; set; }
        private string _selectedItemMasterCode { get; set; }
        public string SelectedItemMasterCode
        {
            get => _selectedItemMasterCode;
            set
            {
                _selectedItemMasterCode = value;
                OnPropertyChanged("SelectedItemMasterCode");
            }
        }
        private FasterObservableCollection<JsonOrderSerial> _scannedSerialList;
        public FasterObservableCollection<JsonOrderSerial> ScannedSerialList
        {
            get => _scannedSerialList;
            set { _scannedSerialList = value; OnPropertyChanged("ScannedSerialList"); }
        }
        /// <summary>
        /// Set true after each tag batch; nothing in this class sets it back to false.
        /// </summary>
        public bool IsScanning = false;
        public bool IsHoldScanning = false;
        /// <summary>
        /// Lets PerformInventory ignore repeated trigger presses until StopInventory clears it.
        /// </summary>
        private bool _IsStarted = false;
        public string TransportType { get; set; }
        private string _scanMode;
        public string ScanMode
        {
            get => _scanMode;
            set { _scanMode = value; OnPropertyChanged("ScanMode"); }
        }

        private int _orderSerialCount;
        public int OrderSerialCount
        {
            get => _orderSerialCount;
            set { _orderSerialCount = value; OnPropertyChanged("OrderSerialCount"); }
        }
        private int _completedSerialCount;
        public int CompletedSerialCount
        {
            get => _completedSerialCount;
            set { _completedSerialCount = value; OnPropertyChanged("CompletedSerialCount"); }
        }
        private int _pendingSerialCount;
        public int PendingSerialCount
        {
            get => _pendingSerialCount;
            set { _pendingSerialCount = value; OnPropertyChanged("PendingSerialCount"); }
        }
        private int _validSerialCount;
        public int ValidSerialCount
        {
            get => _validSerialCount;
            set { _validSerialCount = value; OnPropertyChanged("ValidSerialCount"); }
        }
        private bool _detailListVisible;
        public bool DetailListVisible
        {
            get => _detailListVisible;
            set { _detailListVisible = value; OnPropertyChanged("DetailListVisible"); }
        }
        private bool _emptyListVisible;
        public bool EmptyListVisible
        {
            get => _emptyListVisible;
            set { _emptyListVisible = value; OnPropertyChanged("EmptyListVisible"); }
        }
        /// <summary>
        /// Read once per instance, so prefixes edited later are not seen by an existing view model;
        /// empty entries are dropped, and an empty array makes CheckScan accept every valid EPC.
        /// </summary>
        private readonly string[] ScanningPrefixes = GlobalSettings.PrefixesSerialized.Split(';', StringSplitOptions.RemoveEmptyEntries);

        public RfidUnpairViewModel(JsonOrder SelectedOrder)
        {
            _Dialogs = UserDialogs.Instance;
            OrderDetailList = new List<JsonSKU>();
            SelectedOrderDetail = new JsonSKU();
            SelectedOrderId = SelectedOrder.OrderId;
            SelectedOrderNo = SelectedOrder.OrderNo;
            SelectedItemMasterId = 0;
            SelectedItemMasterCode = string.Empty;
            ScannedEpcList = new List<string>();
            ScannedSerialList = new FasterObservableCollection<JsonOrderSerial>();
            // RFID needs both a connected reader and at least one available reader; if either is
            // missing, the mode falls back to Barcode.
            ScanMode = rfidModel.isConnected && rfidModel.GetAvailableReaders().Any() ? "RFID" : "Barcode";
            OrderSerialCount = 0;
            CompletedSerialCount = 0;
            ValidSerialCount = 0;
            DetailListVisible = false;
            EmptyListVisible = true;
            TransportType = rfidModel.GetTransport();
        }

        /// <summary>
        /// Service exceptions become a failed response carrying the exception message instead of
        /// propagating.
        /// </summary>
        public async Task<JsonSkuResponse> GetData()
        {
            JsonSkuResponse resp = new JsonSkuResponse();
            try
            {
                resp = await SyncService.GetPairedDetails(SelectedOrderId);
                if (resp.Success)
                    OrderDetailList = resp.Details;
            }
            catch (Exception e)
            {
                resp.Success = false;
                resp.Message = e.Message;
            }
            return resp;
        }
        // Switch RFID/Barcode
        public string SwitchMode()
        {
            // From RFID the mode always switches to Barcode with no message. From Barcode it
            // switches to RFID whenever a reader is connected, but it returns the NoReaderText
            // resource if the reader is disconnected or no reader is listed, so a connected reader
            // with an empty list yields RFID plus a warning.
            string message = string.Empty;
            if (ScanMode == "RFID")
            {
                ScanMode = "Barcode";
            }
            else
            {
                ScanMode = rfidModel.isConnected ? "RFID" : "Barcode";
                if (!rfidModel.isConnected || !rfidModel.GetAvailableReaders().Any())
                {
                    Application.Current.Resources.TryGetValue("NoReaderText", out var msgResource);
                    message = msgResource.ToString();
                }
            }
            return message;
        }
        /// <summary>
        /// Resets scan counts and the selected detail but keeps OrderDetailList, ScanMode and
        /// PendingSerialCount.
        /// </summary>
        public void ClearAll()
        {
            ScannedEpcList.Clear();
            ValidSerialCount = 0;
            OrderSerialCount = 0;
            CompletedSerialCount = 0;
            SelectedItemMasterId = 0;
            SelectedItemMasterCode = string.Empty;
            SelectedOrderDetail = new JsonSKU();
            ScannedSerialList.Clear();
            DetailListVisible = false;
            EmptyListVisible = true;
        }
        public async Task<JsonResponse> Submit()
        {
            JsonResponse resp = new JsonResponse();
            try
            {
                // Sends only the scanned serials as the detail's list; the replacement stays on
                // SelectedOrderDetail after the call.
                SelectedOrderDetail.OrderSerialList = ScannedSerialList.ToList();
                resp = await SyncService.UpdateFactoryUnpair(SelectedOrderId, SelectedOrderDetail);
            }
            catch (Exception e)
            {
                resp.Success = false;
                resp.Message = e.Message;
            }
            return resp;
        }
        /// <summary>
        /// A true result means the EPC passed validation, not that it was added: with prefixes
        /// {"AB"}, a valid EPC starting "CD" returns true, but AddScan is never called. Any
        /// exception returns false.
        /// </summary>
        public bool CheckScan(string data)
        {
            try
            {
                if (!ValidateHelper.ValidateEPC(data))
                    return false;

                if (ScanningPrefixes.Any())
                {
                    bool checkPrefix = false;
                    // Checks every prefix without stopping early; one match is enough.
                    foreach (var prefix in ScanningPrefixes)
                        if (data.StartsWith(prefix)) checkPrefix = true;
                    if (checkPrefix) AddScan(data);
                }
                else
                    AddScan(data);

                return true;
            }
            catch { }
            return false;
        }
        public void AddScan(string data)
        {
            // Duplicate reads are dropped before anything else, so a tag seen in many inventory
            // rounds counts once.
            if (!ScannedEpcList.Contains(data))
            {
                if (SelectedOrderDetail.DetailId > 0)
                {
                    // The EPC is recorded even when it matches no serial, so unknown tags are not
                    // looked up again.
                    ScannedEpcList.Add(data);
                    // Matches by exact EPC text; ValidSerialCount grows only here, by one for each
                    // matched serial.
                    var orderSerial = SelectedOrderDetail.OrderSerialList.FirstOrDefault(x => x.EPC == data);
                    if (orderSerial != null)
                    {
                        orderSerial.IsScan = true;
                        ScannedSerialList.Add(orderSerial);
                        ValidSerialCount++;
                        // Together these always leave the list shown and the empty placeholder
                        // hidden; each assignment still raises PropertyChanged.
                        DetailListVisible = DetailListVisible ? DetailListVisible : true;
                        EmptyListVisible = !EmptyListVisible ? EmptyListVisible : false;
                    }
                }
            }
        }
        private object _tagreadlock = new object();
        public override void TagReadEvent(TagData[] aryTags)
        {
            if (ScanMode == "Barcode")
                return;

            // Serializes tag batches so CheckScan's list updates do not interleave if this is
            // called on several threads at once.
            lock (_tagreadlock)
            {
                for (int i = 0; i < aryTags.Length; i++)
                {
                    string strEPC = aryTags[i].TagID;
                    CheckScan(strEPC);
                }
                IsScanning = true;
            }
        }
        public override void HHTriggerEvent(bool pressed)
        {
            if (pressed)
                PerformInventory();
            else
                StopInventory();
        }
        /// <summary>
        /// Synchronized locks the instance so start and stop cannot run at the same time; stop
        /// always reaches the reader, even if nothing was started.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void StopInventory()
        {
            rfidModel.StopInventory();
            _IsStarted = false;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void PerformInventory()
        {
            if (_IsStarted)
                return;
            rfidModel.PerformInventory();
            _IsStarted = true;
        }
        public override void ReaderConnectionEvent(bool connection)
        {
            // Base handling runs first, then a new connection gets reader power and beep settings
            // applied.
            base.ReaderConnectionEvent(connection);
            if (connection)
            {
                rfidModel.ConfigureReaderPower();
                rfidModel.SetBeep();
            }
        }
    }
}
