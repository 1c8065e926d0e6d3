/*
 * Drives an RFID or barcode pairing screen for one order. It loads the order's detail lines,
 * collects scanned EPCs, checks them against the server's receiving status and posts the accepted
 * ones for the selected detail line. Scans enter through CheckScan, either from the reader
 * callback TagReadEvent or from a caller, and AddScan either sends them on for an online check or
 * parks them in an offline list. Online EPCs collect in EpcQueryList, QueueProduce moves each
 * batch into EpcQueryQueue and QueueConsume checks the head batch, while QueryScan runs the same
 * check on a given list in one awaited call. Every check splits a batch into invalid EPCs, those
 * for which the server returned a serial record, and the rest, which feed the valid list, the post
 * list and the progress figure.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Com.Zebra.Rfid.Api3;
using Plugin.Connectivity;
using Acr.UserDialogs;
using JsonDataClass;
using JsonDataClass.Dorvanix.V2;
using JsonDataClass.HHT;
using JsonResponse = JsonDataClass.Dorvanix.V2.JsonResponse;
using RenlaLor.Helpers;
using RenlaLor.Services;
using RenlaLor.Models;

namespace RenlaLor.ViewModels
{
    public class RfidPairingViewModel : TC20BaseViewModel
    {
        protected IUserDialogs _Dialogs { get; }

        public ulong SelectedOrderId { get; set; }
        private string _selectedOrderNo { get; set; }
        public string SelectedOrderNo
        {
            get { return _selectedOrderNo; }
            set { _selectedOrderNo = value; OnPropertyChanged("SelectedOrderNo"); }
        }

        public ulong SelectedItemMasterId { get; set; }
        public ulong SelectedItemUomId { get; set; }
        private string _selectedItemMasterCode { get; set; }
        public string SelectedItemMasterCode
        {
            get { return _selectedItemMasterCode; }
            set { _selectedItemMasterCode = value; OnPropertyChanged("SelectedItemMasterCode"); }
        }

        /// <summary>
        /// Detail lines of the order as GetData last loaded them; a successful load replaces the
        /// whole list.
        /// </summary>
        public List<JsonSKU> OrderDetailList;
        /// <summary>
        /// The detail line that Submit posts. Its OrderSerialList is overwritten from
        /// DetailPostList at submit time, and ClearAll resets it to an empty JsonSKU.
        /// </summary>
        public JsonSKU SelectedOrderDetail;

        /// <summary>
        /// Serial records the status check returned for scanned EPCs; an EPC that produces a record
        /// here is removed from its batch before the rest are counted as valid.
        /// </summary>
        private FasterObservableCollection<JsonOrderSerial> _invalidReceivedList;
        public FasterObservableCollection<JsonOrderSerial> InvalidReceivedList
        {
            get { return _invalidReceivedList; }
            set { _invalidReceivedList = value; OnPropertyChanged("InvalidReceivedList"); }
        }

        /// <summary>
        /// EPCs scanned while there is no connectivity or auto query is off; they are deduplicated
        /// only against this list, not against ScannedEpcList.
        /// </summary>
        private FasterObservableCollection<string> _offlineScanList;
        public FasterObservableCollection<string> OfflineScanList
        {
            get { return _offlineScanList; }
            set { _offlineScanList = value; OnPropertyChanged("OfflineScanList"); }
        }

        /// <summary>
        /// Every EPC already taken for an online check in this session, used by AddScan and
        /// QueryScan to skip repeats; a failed check or ClearInvalid removes entries so a rescan of
        /// those EPCs is checked again.
        /// </summary>
        public List<string> ScannedEpcList;
        /// <summary>
        /// EPCs added by AddScan since the last QueueProduce, guarded by _processingLock.
        /// </summary>
        public List<string> EpcQueryList;
        /// <summary>
        /// Batches waiting for QueueConsume, oldest first and guarded by _queueLock; the head is
        /// only peeked while it is checked and is dequeued afterwards in every outcome.
        /// </summary>
        public Queue<List<string>> EpcQueryQueue;
        /// <summary>
        /// EPCs that passed the status check; Submit sends exactly this list.
        /// </summary>
        public List<string> DetailPostList;
        /// <summary>
        /// Display copy of the EPCs that passed the check; it is appended to at the same points as
        /// DetailPostList.
        /// </summary>
        private FasterObservableCollection<string> _validSerialList;
        public FasterObservableCollection<string> ValidSerialList
        {
            get { return _validSerialList; }
            set { _validSerialList = value; OnPropertyChanged("ValidSerialList"); }
        }

        /// <summary>
        /// Set to true by TagReadEvent once it has processed a tag batch.
        /// </summary>
        public bool IsScanning = false;
        public bool IsHoldScanning = false;
        /// <summary>
        /// True from PerformInventory until StopInventory, so a repeated trigger press does not
        /// start the reader a second time.
        /// </summary>
        private bool _IsStarted;

        private string _scanMode;
        private double _scanningProgress;
        private int _orderSerialCount;
        private int _completedSerialCount;
        private int _validSerialCount;
        private int _invalidSerialCount;
        private int _invalidReceivedCount;
        private bool _onlineScanVisible;
        private bool _offlineScanVisible;
        private int _offlineScanCount;
        private bool _detailListVisible;
        private bool _emptyListVisible;

        public string TransportType { get; set; }
        public string ScanMode
        {
            get { return _scanMode; }
            set { _scanMode = value; OnPropertyChanged("ScanMode"); }
        }

        /// <summary>
        /// Split once per instance and empty pieces dropped, so a setting of "A1;;B2" yields two
        /// prefixes and an empty setting yields none, which CheckScan treats as accept-all.
        /// </summary>
        private readonly string[] ScanningPrefixes = GlobalSettings.PrefixesSerialized.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

        /// <summary>
        /// Held by TagReadEvent while it feeds tags in, and by QueueConsume when it removes EPCs
        /// from ScannedEpcList after a failed check.
        /// </summary>
        private object _tagreadlock = new object();
        /// <summary>
        /// Guards EpcQueryList between AddScan, which appends, and QueueProduce, which empties it.
        /// </summary>
        private object _processingLock = new object();
        /// <summary>
        /// Guards EpcQueryQueue between QueueProduce and QueueConsume.
        /// </summary>
        private object _queueLock = new object();

        /// <summary>
        /// Percentage built up batch by batch in QueryScan and QueueConsume; set straight to 100
        /// when no serials remain outstanding.
        /// </summary>
        public double ScanningProgress
        {
            get { return _scanningProgress; }
            set { _scanningProgress = value; OnPropertyChanged("ScanningProgress"); }
        }

        /// <summary>
        /// Together with CompletedSerialCount this gives the number of outstanding serials that
        /// progress is measured against; both start at zero here and after ClearAll, so until they
        /// are set progress jumps to 100 on the first valid batch.
        /// </summary>
        public int OrderSerialCount
        {
            get { return _orderSerialCount; }
            set { _orderSerialCount = value; OnPropertyChanged("OrderSerialCount"); }
        }

        public int CompletedSerialCount
        {
            get { return _completedSerialCount; }
            set { _completedSerialCount = value; OnPropertyChanged("CompletedSerialCount"); }
        }

        public int ValidSerialCount
        {
            get { return _validSerialCount; }
            set { _validSerialCount = value; OnPropertyChanged("ValidSerialCount"); }
        }

        /// <summary>
        /// Incremented in step with InvalidReceivedCount for each returned serial record;
        /// ClearInvalid does nothing unless this is above zero.
        /// </summary>
        public int InvalidSerialCount
        {
            get { return _invalidSerialCount; }
            set { _invalidSerialCount = value; OnPropertyChanged("InvalidSerialCount"); }
        }

        public int InvalidReceivedCount
        {
            get { return _invalidReceivedCount; }
            set { _invalidReceivedCount = value; OnPropertyChanged("InvalidReceivedCount"); }
        }

        /// <summary>
        /// Online and offline panels swap when AddScan first takes an offline scan and swap back in
        /// ClearOfflineScan.
        /// </summary>
        public bool OnlineScanVisible
        {
            get { return _onlineScanVisible; }
            set { _onlineScanVisible = value; OnPropertyChanged("OnlineScanVisible"); }
        }

        public bool OfflineScanVisible
        {
            get { return _offlineScanVisible; }
            set { _offlineScanVisible = value; OnPropertyChanged("OfflineScanVisible"); }
        }

        public int OfflineScanCount
        {
            get { return _offlineScanCount; }
            set { _offlineScanCount = value; OnPropertyChanged("OfflineScanCount"); }
        }

        public bool DetailListVisible
        {
            get { return _detailListVisible; }
            set { _detailListVisible = value; OnPropertyChanged("DetailListVisible"); }
        }

        public bool EmptyListVisible
        {
            get { return _emptyListVisible; }
            set { _emptyListVisible = value; OnPropertyChanged("EmptyListVisible"); }
        }

        /// <summary>
        /// Only the order's id and number are kept from SelectedOrder; all lists start empty and
        /// every counter at zero.
        /// </summary>
        public RfidPairingViewModel(JsonOrder SelectedOrder)
        {
            _Dialogs = UserDialogs.Instance;

            OrderDetailList = new List<JsonSKU>();
            SelectedOrderDetail = new JsonSKU();
            SelectedOrderId = SelectedOrder.OrderId;
            SelectedOrderNo = SelectedOrder.OrderNo;
            SelectedItemMasterId = 0;
            SelectedItemMasterCode = string.Empty;
            InvalidReceivedList = new FasterObservableCollection<JsonOrderSerial>();
            OfflineScanList = new FasterObservableCollection<string>();
            ValidSerialList = new FasterObservableCollection<string>();
            ScannedEpcList = new List<string>();
            EpcQueryList = new List<string>();
            EpcQueryQueue = new Queue<List<string>>();
            DetailPostList = new List<string>();
            // RFID is chosen only when the reader model reports a connection and lists at least
            // one reader; otherwise scanning starts in barcode mode.
            ScanMode = rfidModel.isConnected && rfidModel.GetAvailableReaders().Any() ? "RFID" : "Barcode";
            ScanningProgress = 0;
            OrderSerialCount = 0;
            CompletedSerialCount = 0;
            ValidSerialCount = 0;
            InvalidSerialCount = 0;
            InvalidReceivedCount = 0;
            OnlineScanVisible = true;
            OfflineScanVisible = false;
            OfflineScanCount = 0;
            DetailListVisible = false;
            EmptyListVisible = true;
            TransportType = rfidModel.GetTransport();
        }

        /// <summary>
        /// Loads the order's detail lines and stores them on success; an exception is turned into a
        /// failed response carrying its message, so callers only need to check Success.
        /// </summary>
        public async Task<JsonSkuResponse> GetData()
        {
            JsonSkuResponse resp = new JsonSkuResponse();
            try
            {
                // The "Pairing" argument is passed through to the service together with the order
                // id.
                resp = await SyncService.GetReceivingDetails(SelectedOrderId, "Pairing");
                if (resp.Success)
                {
                    OrderDetailList = resp.Details;
                }
            }
            catch (Exception e)
            {
                resp.Success = false;
                resp.Message = e.Message;
            }
            return resp;
        }

        /// <summary>
        /// Toggles between RFID and barcode. Leaving RFID always gives Barcode; entering RFID needs
        /// a reader connection, and the returned text is empty unless there is no connection or no
        /// reader is listed, in which case it holds the NoReaderText resource for the caller to
        /// show.
        /// </summary>
        public string SwitchMode()
        {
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
                    object text;
                    Xamarin.Forms.Application.Current.Resources.TryGetValue("NoReaderText", out text);
                    message = text.ToString();
                }
            }
            return message;
        }

        /// <summary>
        /// Resets the whole session: every list, counter and selection, then the offline list and
        /// the invalid entries.
        /// </summary>
        public void ClearAll()
        {
            ScannedEpcList.Clear();
            ValidSerialList.Clear();
            ValidSerialCount = 0;
            OrderSerialCount = 0;
            CompletedSerialCount = 0;
            SelectedItemMasterId = 0;
            SelectedItemUomId = 0;
            ScanningProgress = 0;
            SelectedItemMasterCode = string.Empty;
            SelectedOrderDetail = new JsonSKU();
            EpcQueryList.Clear();
            EpcQueryQueue.Clear();
            DetailPostList.Clear();
            DetailListVisible = false;
            EmptyListVisible = true;
            ClearOfflineScan();
            ClearInvalid();
        }

        /// <summary>
        /// Removes each invalid EPC from ScannedEpcList before clearing the list, so scanning the
        /// same tags again sends them for a fresh check instead of skipping them as duplicates.
        /// </summary>
        public void ClearInvalid()
        {
            if (InvalidSerialCount > 0)
            {
                foreach (var item in InvalidReceivedList)
                {
                    ScannedEpcList.Remove(item.EPC);
                }
                InvalidReceivedList.Clear();
                InvalidSerialCount = 0;
                InvalidReceivedCount = 0;
            }
        }

        /// <summary>
        /// Empties the offline list and restores the online panel that AddScan hid on the first
        /// offline scan.
        /// </summary>
        public void ClearOfflineScan()
        {
            OfflineScanList.Clear();
            OfflineScanCount = 0;
            OfflineScanVisible = false;
            OnlineScanVisible = true;
        }

        /// <summary>
        /// Posts the accepted EPCs for the selected detail line under the order id; exceptions
        /// become a failed response with the exception message.
        /// </summary>
        public async Task<JsonResponse> Submit()
        {
            JsonResponse resp = new JsonResponse();
            try
            {
                // Each EPC in DetailPostList becomes a JsonOrderSerial with only EPC set,
                // replacing whatever serial list the detail line held.
                SelectedOrderDetail.OrderSerialList = DetailPostList.Select(x => new JsonOrderSerial { EPC = x }).ToList();
                resp = await SyncService.UpdateFactoryPairing(SelectedOrderId, SelectedOrderDetail);
            }
            catch (Exception e)
            {
                resp.Success = false;
                resp.Message = e.Message;
            }
            return resp;
        }

        /// <summary>
        /// Returns false only when the EPC fails ValidateEPC or processing throws. A true result
        /// means the value passed that check, not that it was added, since a value matching none of
        /// the configured prefixes is dropped silently.
        /// </summary>
        public bool CheckScan(string data)
        {
            try
            {
                if (!data.ValidateEPC())
                {
                    return false;
                }

                // With prefixes "A1" and "B2", "B2..." is added and "C3..." is ignored; with no
                // prefixes every valid EPC is added.
                if (ScanningPrefixes.Any())
                {
                    bool isvalid = false;
                    foreach (var item in ScanningPrefixes)
                    {
                        if (data.StartsWith(item))
                        {
                            isvalid = true;
                            break;
                        }
                    }
                    if (isvalid)
                    {
                        AddScan(data);
                    }
                }
                else
                {
                    AddScan(data);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Routes one EPC. With connectivity and auto query on it goes to the online pipeline once
        /// per session; otherwise it goes to the offline list once.
        /// </summary>
        public void AddScan(string data)
        {
            if (CrossConnectivity.Current.IsConnected && GlobalSettings.AutoQuery)
            {
                if (!ScannedEpcList.Contains(data))
                {
                    ScannedEpcList.Add(data);
                    // QueueProduce copies and clears EpcQueryList under this lock, so an EPC added
                    // at the same moment lands either in the batch being taken or in the next one.
                    lock (_processingLock)
                    {
                        EpcQueryList.Add(data);
                    }
                }
            }
            else
            {
                // The first offline scan hides the online panel and shows the offline one.
                if (OnlineScanVisible)
                {
                    OnlineScanVisible = false;
                    OfflineScanVisible = true;
                }

                if (!OfflineScanList.Contains(data))
                {
                    OfflineScanList.Add(data);
                    OfflineScanCount++;
                }
            }
        }

        /// <summary>
        /// Checks a list of EPCs in one awaited call, with the same split into invalid and valid
        /// EPCs that QueueConsume uses.
        /// </summary>
        public async Task<JsonSkuResponse> QueryScan(IEnumerable<string> epcList)
        {
            JsonSkuResponse data = new JsonSkuResponse();
            List<string> epcQueryList = new List<string>();

            // EPCs already in ScannedEpcList are dropped and the rest are claimed before the call,
            // so a duplicate within the same list is also sent only once.
            foreach (var item in epcList)
            {
                if (!ScannedEpcList.Contains(item))
                {
                    ScannedEpcList.Add(item);
                    epcQueryList.Add(item);
                }
            }

            if (epcQueryList.Any())
            {
                data = await SyncService.CheckEpcReceivingStatusAsync(epcQueryList);

                if (data.Success && data.Details.Any())
                {
                    foreach (var item in data.Details)
                    {
                        foreach (var serial in item.OrderSerialList)
                        {
                            InvalidReceivedList.Add(serial);
                            InvalidSerialCount++;
                            InvalidReceivedCount++;
                            // Removing the EPC of each returned serial leaves only the EPCs with
                            // no record, which are then counted as valid.
                            epcQueryList.RemoveAll(x => x == serial.EPC);
                        }
                    }

                    if (epcQueryList.Any())
                    {
                        ValidSerialList.AddRange(epcQueryList);
                        DetailPostList.AddRange(epcQueryList);

                        ValidSerialCount += epcQueryList.Count;

                        if (OrderSerialCount - CompletedSerialCount > 0)
                        {
                            // Integer arithmetic: with 40 order serials, 10 completed and 3 new
                            // valid EPCs, 300 / 30 adds 10; with 7 new EPCs, 700 / 30 adds 23
                            // because the remainder is dropped.
                            ScanningProgress += ((100 * epcQueryList.Count) / (OrderSerialCount - CompletedSerialCount));
                        }
                        else
                        {
                            ScanningProgress = 100;
                        }

                        // Evaluates to true whatever the previous value, so the detail list is
                        // shown once any EPC is valid.
                        DetailListVisible = DetailListVisible ? DetailListVisible : true;
                        // Evaluates to false whatever the previous value, hiding the empty-list
                        // placeholder.
                        EmptyListVisible = !EmptyListVisible && EmptyListVisible;
                    }
                }
                else if (data.Success && !data.Details.Any())
                {
                    ValidSerialList.AddRange(epcQueryList);
                    DetailPostList.AddRange(epcQueryList);

                    ValidSerialCount += epcQueryList.Count;

                    if (OrderSerialCount - CompletedSerialCount > 0)
                    {
                        ScanningProgress += ((100 * epcQueryList.Count) / (OrderSerialCount - CompletedSerialCount));
                    }
                    else
                    {
                        ScanningProgress = 100;
                    }

                    DetailListVisible = DetailListVisible ? DetailListVisible : true;
                    EmptyListVisible = !EmptyListVisible && EmptyListVisible;
                }
                else
                {
                    // On a failed check the EPCs are released from ScannedEpcList so a later scan
                    // can send them again.
                    foreach (var item in epcQueryList)
                    {
                        ScannedEpcList.RemoveAll(x => x == item);
                    }
                }
            }
            else
            {
                // When every EPC was already scanned, nothing is sent and the result reports
                // success with no details.
                data.Success = true;
            }
            return data;
        }

        /// <summary>
        /// Moves the pending EPCs into the queue as a single batch; does nothing when none are
        /// pending.
        /// </summary>
        public void QueueProduce()
        {
            lock (_queueLock)
            {
                if (EpcQueryList.Any())
                {
                    lock (_processingLock)
                    {
                        // A copy is queued because EpcQueryList is cleared right after and then
                        // reused for new scans.
                        EpcQueryQueue.Enqueue(EpcQueryList.ConvertAll(x => x));
                        EpcQueryList.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Processes at most one batch per call, and only with connectivity; otherwise batches stay
        /// queued for a later call.
        /// </summary>
        public void QueueConsume()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // The lock is held through the synchronous service calls below, so QueueProduce
                // blocks until this batch is done.
                lock (_queueLock)
                {
                    if (EpcQueryQueue.Any())
                    {
                        JsonSkuResponse data = new JsonSkuResponse();
                        int c = 0;
                        // Works on a copy so removing invalid EPCs leaves the queued batch
                        // unchanged until it is dequeued.
                        var epcList = EpcQueryQueue.Peek().ConvertAll(x => x);
                        // Repeats the call while the latest response has not reported Success, up
                        // to five attempts.
                        while (!data.Success && c < 5)
                        {
                            data = SyncService.CheckEpcReceivingStatus(epcList);
                            c++;
                        }

                        // Same split as in QueryScan: returned serials are recorded as invalid and
                        // only the remaining EPCs are added and counted toward progress.
                        if (data.Success && data.Details.Any())
                        {
                            foreach (var item in data.Details)
                            {
                                foreach (var serial in item.OrderSerialList)
                                {
                                    InvalidReceivedList.Add(serial);
                                    InvalidSerialCount++;
                                    InvalidReceivedCount++;
                                    epcList.RemoveAll(x => x == serial.EPC);
                                }
                            }

                            if (epcList.Any())
                            {
                                ValidSerialList.AddRange(epcList);
                                DetailPostList.AddRange(epcList);

                                ValidSerialCount += epcList.Count;

                                if (OrderSerialCount - CompletedSerialCount > 0)
                                {
                                    ScanningProgress += ((100 * epcList.Count) / (OrderSerialCount - CompletedSerialCount));
                                }
                                else
                                {
                                    ScanningProgress = 100;
                                }

                                DetailListVisible = DetailListVisible ? DetailListVisible : true;
                                EmptyListVisible = !EmptyListVisible && EmptyListVisible;
                            }
                            // Dequeued only after the results are applied, so the batch leaves the
                            // queue in the same lock hold that processed it.
                            EpcQueryQueue.Dequeue();
                        }
                        else if (data.Success && !data.Details.Any())
                        {
                            ValidSerialList.AddRange(epcList);
                            DetailPostList.AddRange(epcList);

                            ValidSerialCount += epcList.Count;

                            if (OrderSerialCount - CompletedSerialCount > 0)
                            {
                                ScanningProgress += ((100 * epcList.Count) / (OrderSerialCount - CompletedSerialCount));
                            }
                            else
                            {
                                ScanningProgress = 100;
                            }

                            DetailListVisible = DetailListVisible ? DetailListVisible : true;
                            EmptyListVisible = !EmptyListVisible && EmptyListVisible;
                            EpcQueryQueue.Dequeue();
                        }
                        else
                        {
                            // The reader callback adds to ScannedEpcList under _tagreadlock.
                            lock (_tagreadlock)
                            {
                                foreach (var item in epcList)
                                {
                                    ScannedEpcList.RemoveAll(x => x == item);
                                }
                            }
                            EpcQueryQueue.Dequeue();
                        }
                    }
                }
            }
        }

        #region RFID Scanning
        /// <summary>
        /// Ignored in barcode mode. Otherwise each tag ID goes through CheckScan under
        /// _tagreadlock, so a whole batch is filtered and deduplicated before QueueConsume can
        /// release EPCs from a failed check.
        /// </summary>
        public override void TagReadEvent(TagData[] aryTags)
        {
            if(ScanMode == "Barcode")
            {
                return;
            }

            lock (_tagreadlock)
            {
                for (int index = 0; index < aryTags.Length; index++)
                {
                    string epc = aryTags[index].TagID;
                    CheckScan(epc);
                }

                IsScanning = true;
            }
        }

        /// <summary>
        /// Starts inventory while the trigger is pressed and stops it on release.
        /// </summary>
        public override void HHTriggerEvent(bool pressed)
        {
            if (pressed)
            {
                PerformInventory();
            }
            else
            {
                StopInventory();
            }
        }

        /// <summary>
        /// Synchronized on the instance together with PerformInventory, so a stop and a start
        /// cannot interleave around _IsStarted.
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
            {
                return;
            }
            rfidModel.PerformInventory();
            _IsStarted = true;
        }

        /// <summary>
        /// After the base handling, a new connection gets its power and beep settings; a disconnect
        /// only runs the base handling.
        /// </summary>
        public override void ReaderConnectionEvent(bool connection)
        {
            base.ReaderConnectionEvent(connection);
            if (connection)
            {
                rfidModel.ConfigureReaderPower();
                rfidModel.SetBeep();
            }
        }

        #endregion
    }
}
