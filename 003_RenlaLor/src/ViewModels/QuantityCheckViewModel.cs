/*
 * Turns RFID tag reads or scans into stock-count results: validated EPCs that match a configured
 * prefix (or any, if none are set) go through AddScan, which sends them down one of two paths.
 * With a connection and auto-query on, new EPCs are recorded in ScannedEpcList and collected in
 * EpcQueryList; QueueProduce moves that pending list into EpcQueryQueue as one batch, and
 * QueueConsume sends the oldest batch to the stock service, merging active serials into
 * SkuDetailList per item and counting unmatched EPCs as invalid. Otherwise EPCs only build up in
 * OfflineScanList. QueryScan is an awaitable path for a given list that applies the same merge
 * rules.
 */
using Acr.UserDialogs;
using JsonDataClass.HHT;
using Plugin.Connectivity;
using RenlaLor.Models;
using RenlaLor.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenlaLor.ViewModels
{
    class QuantityCheckViewModel : TC20BaseViewModel
    {
        protected IUserDialogs _Dialogs { get; }
        /// <summary>
        /// Empty entries are dropped, so "AB;CD;" gives two prefixes and an empty setting gives an
        /// empty array, which CheckScan treats as accepting every EPC.
        /// </summary>
        private readonly string[] ScanningPrefixes = Helpers.GlobalSettings.PrefixesSerialized.Split(';', StringSplitOptions.RemoveEmptyEntries);
        private FasterObservableCollection<string> _invalidNotRegisterList;
        private FasterObservableCollection<string> _offlineScanList;
        /// <summary>
        /// Every EPC already taken for querying; it dedupes reads, and EPCs are removed again when
        /// a query fails or the invalid list is cleared, so they can be queried once more.
        /// </summary>
        public List<string> ScannedEpcList;
        /// <summary>
        /// EPCs waiting to be batched; guarded by _processingLock because AddScan writes it from
        /// the tag-read path while QueueProduce empties it.
        /// </summary>
        public List<string> EpcQueryList;
        /// <summary>
        /// Batches of EPCs awaiting QueueConsume, guarded by _queueLock; locks are taken in the
        /// order _queueLock, _tagreadlock, _processingLock, and any new locking should keep that
        /// order.
        /// </summary>
        public Queue<List<string>> EpcQueryQueue;
        private FasterObservableCollection<JsonSKU> _skuDetailList;
        public bool IsScanning;
        private object _tagreadlock = new object();
        private object _processingLock = new object();
        private object _queueLock = new object();
        public bool IsHoldScanning;
        /// <summary>
        /// Set by PerformInventory and cleared by StopInventory so repeated trigger presses start
        /// only one inventory.
        /// </summary>
        private bool _IsStarted;
        private string _scanMode;
        private int _invalidSerialCount;
        private int _invalidNotRegisterCount;
        private bool _onlineScanVisible;
        private bool _offlineScanVisible;
        private int _offlineScanCount;
        private bool _detailListVisible;
        private bool _emptyDetailListVisible;

        public QuantityCheckViewModel()
        {
            _Dialogs = UserDialogs.Instance;
            SkuDetailList = new FasterObservableCollection<JsonSKU>();
            InvalidNotRegisterList = new FasterObservableCollection<string>();
            OfflineScanList = new FasterObservableCollection<string>();
            ScannedEpcList = new List<string>();
            EpcQueryList = new List<string>();
            EpcQueryQueue = new Queue<List<string>>();
            // RFID is chosen only when the reader is connected and at least one reader is
            // available; otherwise the page starts in barcode mode.
            ScanMode = rfidModel.isConnected && rfidModel.GetAvailableReaders().Any() ? "RFID" : "Barcode";
            InvalidSerialCount = 0;
            InvalidNotRegisterCount = 0;
            OnlineScanVisible = true;
            OfflineScanVisible = false;
            OfflineScanCount = 0;
            DetailListVisible = false;
            EmptyDetailListVisible = true;
            TransportType = rfidModel.GetTransport();
        }

        public FasterObservableCollection<string> InvalidNotRegisterList
        {
            get { return _invalidNotRegisterList; }
            set
            {
                _invalidNotRegisterList = value;
                OnPropertyChanged("InvalidNotRegisterList");
            }
        }

        public FasterObservableCollection<string> OfflineScanList
        {
            get { return _offlineScanList; }
            set
            {
                _offlineScanList = value;
                OnPropertyChanged("OfflineScanList");
            }
        }

        public FasterObservableCollection<JsonSKU> SkuDetailList
        {
            get { return _skuDetailList; }
            set
            {
                _skuDetailList = value;
                OnPropertyChanged("SkuDetailList");
            }
        }

        public string TransportType { get; set; }

        public string ScanMode
        {
            get { return _scanMode; }
            set
            {
                _scanMode = value;
                OnPropertyChanged("ScanMode");
            }
        }

        public int InvalidSerialCount
        {
            get { return _invalidSerialCount; }
            set
            {
                _invalidSerialCount = value;
                OnPropertyChanged("InvalidSerialCount");
            }
        }

        public int InvalidNotRegisterCount
        {
            get { return _invalidNotRegisterCount; }
            set
            {
                _invalidNotRegisterCount = value;
                OnPropertyChanged("InvalidNotRegisterCount");
            }
        }

        public bool OnlineScanVisible
        {
            get { return _onlineScanVisible; }
            set
            {
                _onlineScanVisible = value;
                OnPropertyChanged("OnlineScanVisible");
            }
        }

        public bool OfflineScanVisible
        {
            get { return _offlineScanVisible; }
            set
            {
                _offlineScanVisible = value;
                OnPropertyChanged("OfflineScanVisible");
            }
        }

        public int OfflineScanCount
        {
            get { return _offlineScanCount; }
            set
            {
                _offlineScanCount = value;
                OnPropertyChanged("OfflineScanCount");
            }
        }

        public bool DetailListVisible
        {
            get { return _detailListVisible; }
            set
            {
                _detailListVisible = value;
                OnPropertyChanged("DetailListVisible");
            }
        }

        public bool EmptyDetailListVisible
        {
            get { return _emptyDetailListVisible; }
            set
            {
                _emptyDetailListVisible = value;
                OnPropertyChanged("EmptyDetailListVisible");
            }
        }

        /// <summary>
        /// Leaving RFID always succeeds and returns an empty message; entering RFID rechecks the
        /// reader and, when it is absent, stays in Barcode and returns the NoReaderText resource
        /// for display.
        /// </summary>
        public string SwitchMode()
        {
            string message = string.Empty;

            if (ScanMode == "RFID") ScanMode = "Barcode";
            else
            {
                ScanMode = rfidModel.isConnected && rfidModel.GetAvailableReaders().Any() ? "RFID" : "Barcode";
                if (!(rfidModel.isConnected && rfidModel.GetAvailableReaders().Any()))
                {
                    Application.Current.Resources.TryGetValue("NoReaderText", out var noReaderMessage);
                    message = noReaderMessage.ToString();
                }
            }

            return message;
        }

        /// <summary>
        /// Resets every list, count and visibility flag; the queue is cleared under _queueLock so a
        /// running QueueConsume finishes its batch first.
        /// </summary>
        public void ClearAll()
        {
            ScannedEpcList.Clear();
            SkuDetailList.Clear();
            EpcQueryList.Clear();
            lock (_queueLock)
            {
                EpcQueryQueue.Clear();
            }
            DetailListVisible = false;
            EmptyDetailListVisible = true;
            ClearOfflineScan();
            ClearInvalid();
        }

        /// <summary>
        /// Removing the invalid EPCs from ScannedEpcList lets them be read and queried again;
        /// nothing happens while InvalidSerialCount is zero.
        /// </summary>
        public void ClearInvalid()
        {
            if (InvalidSerialCount > 0)
            {
                foreach (var item in InvalidNotRegisterList) ScannedEpcList.Remove(item);
                InvalidNotRegisterList.Clear();
                InvalidSerialCount = 0;
                InvalidNotRegisterCount = 0;
            }
        }

        public void ClearOfflineScan()
        {
            OfflineScanList.Clear();
            OfflineScanCount = 0;
            OfflineScanVisible = false;
            OnlineScanVisible = true;
        }

        /// <summary>
        /// Returns false when validation fails or an exception occurs, and true once the EPC is
        /// valid, whether or not a prefix matched; an EPC matching no prefix is dropped without
        /// being added.
        /// </summary>
        public bool CheckScan(string data)
        {
            try
            {
                if (!Helpers.ValidateHelper.ValidateEPC(data)) return false;

                if (ScanningPrefixes.Any())
                {
                    var startsWith = false;
                    foreach (var prefix in ScanningPrefixes)
                    {
                        if (data.StartsWith(prefix))
                        {
                            startsWith = true;
                            break;
                        }
                    }
                    if (startsWith) AddScan(data);
                }
                else AddScan(data);

                return true;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Online with auto-query, only EPCs not yet in ScannedEpcList are queued, so a tag read
        /// many times is queried once; otherwise the EPC goes to the offline list without any
        /// query.
        /// </summary>
        public void AddScan(string data)
        {
            if (CrossConnectivity.Current.IsConnected && Helpers.GlobalSettings.AutoQuery)
            {
                if (!ScannedEpcList.Contains(data))
                {
                    ScannedEpcList.Add(data);
                    lock(_processingLock)
                    {
                        EpcQueryList.Add(data);
                    }
                }
            }
            else
            {
                // The first offline scan swaps the online view for the offline one;
                // ClearOfflineScan swaps it back.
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
        /// Only EPCs not already in ScannedEpcList are sent; if none remain, no call is made and a
        /// response with Success set to true is returned.
        /// </summary>
        public async Task<JsonSkuResponse> QueryScan(IEnumerable<string> epcList)
        {
            var response = new JsonSkuResponse();

            var epcQueryList = new List<string>();
            foreach (var epc in epcList)
            {
                if (!ScannedEpcList.Contains(epc))
                {
                    ScannedEpcList.Add(epc);
                    epcQueryList.Add(epc);
                }
            }

            if (epcQueryList.Any())
            {
                response = await SyncService.CheckStockCountEpcAsync(epcQueryList);

                // A detail row is created for an item only if it has at least one active serial,
                // so the FirstOrDefault calls below find the row for every active serial.
                if (response.Success && response.Details.Any())
                {
                    foreach (var detail in response.Details)
                    {
                        if (!SkuDetailList.Any(x => x.ItemMasterId == detail.ItemMasterId))
                        {
                            if (detail.OrderSerialList.Any(x => x.IsActive)) SkuDetailList.Add(new JsonSKU { ItemMasterId = detail.ItemMasterId, ItemMasterCode = detail.ItemMasterCode, ItemMasterDesc = detail.ItemMasterDesc, ItemUomId = detail.ItemUomId, ItemUomCode = detail.ItemUomCode });
                        }
                        foreach (var serial in detail.OrderSerialList)
                        {
                            if (serial.IsActive)
                            {
                                SkuDetailList.FirstOrDefault(x => x.ItemMasterId == detail.ItemMasterId).OrderSerialList.Add(serial);
                                SkuDetailList.FirstOrDefault(x => x.ItemMasterId == detail.ItemMasterId).ScannedQty++;
                                // These two assignments always end with the detail list shown and
                                // the empty placeholder hidden.
                                DetailListVisible = DetailListVisible || true;
                                EmptyDetailListVisible = !EmptyDetailListVisible && EmptyDetailListVisible;
                                // Each active serial removes its EPC from the batch, so whatever
                                // is left was not matched: for a batch [A,B,C] where item 1
                                // returns active A and B, item 1 gains ScannedQty 2 and C is
                                // counted as invalid.
                                epcQueryList.RemoveAll(x => x == serial.EPC);
                            }
                        }
                    }
                    if (epcQueryList.Any())
                    {
                        InvalidNotRegisterList.AddRange(epcQueryList);
                        InvalidSerialCount += epcQueryList.Count;
                        InvalidNotRegisterCount += epcQueryList.Count;
                    }
                }
                else if (response.Success && !response.Details.Any())
                {
                    InvalidNotRegisterList.AddRange(epcQueryList);
                    InvalidSerialCount += epcQueryList.Count;
                    InvalidNotRegisterCount += epcQueryList.Count;
                }
                else
                {
                    // On a failed response the EPCs are forgotten, so a later read can query them
                    // again instead of them being lost as already scanned.
                    foreach (var item in epcQueryList)
                        ScannedEpcList.Remove(item);
                }
            }
            else
            {
                response.Success = true;
            }

            return response;
        }

        /// <summary>
        /// ConvertAll copies the pending list, so clearing EpcQueryList afterwards leaves the
        /// queued batch intact; both locks are held so AddScan cannot add an EPC between the copy
        /// and the clear.
        /// </summary>
        public void QueueProduce()
        {
            lock (_queueLock)
            {
                if (EpcQueryList.Any())
                {
                    lock(_processingLock)
                    {
                        EpcQueryQueue.Enqueue(EpcQueryList.ConvertAll(x => x));
                        EpcQueryList.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing while offline, leaving batches queued; one call handles at most one batch,
        /// the oldest one.
        /// </summary>
        public void QueueConsume()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                lock (_queueLock)
                {
                    if (EpcQueryQueue.Any())
                    {
                        var response = new JsonSkuResponse();
                        var retryCount = 0;
                        // The batch is peeked, not dequeued, and copied, so it stays at the head
                        // during the service calls and the copy can be trimmed as matches are
                        // found.
                        var epcList = EpcQueryQueue
                            .Peek()
                            .ConvertAll(x => x);

                        // Calls the service synchronously until a response reports success, at
                        // most five times; _queueLock is held throughout, so QueueProduce and
                        // ClearAll wait on these calls.
                        while (!response.Success && retryCount < 5)
                        {
                            response = SyncService.CheckStockCountEpc(epcList);
                            retryCount++;
                        }

                        // Same merge as QueryScan: active serials are added to their item row and
                        // the EPCs left unmatched or inactive become invalid.
                        if (response.Success && response.Details.Any())
                        {
                            foreach (var detail in response.Details)
                            {
                                if (!SkuDetailList.Any(x => x.ItemMasterId == detail.ItemMasterId))
                                {
                                    if (detail.OrderSerialList.Any(x => x.IsActive)) SkuDetailList.Add(new JsonSKU { ItemMasterId = detail.ItemMasterId, ItemMasterCode = detail.ItemMasterCode, ItemMasterDesc = detail.ItemMasterDesc, ItemUomId = detail.ItemUomId, ItemUomCode = detail.ItemUomCode });
                                }
                                foreach (var serial in detail.OrderSerialList)
                                {
                                    if (serial.IsActive)
                                    {
                                        SkuDetailList.FirstOrDefault(x => x.ItemMasterId == detail.ItemMasterId).OrderSerialList.Add(serial);
                                        SkuDetailList.FirstOrDefault(x => x.ItemMasterId == detail.ItemMasterId).ScannedQty++;
                                        DetailListVisible = DetailListVisible || true;
                                        EmptyDetailListVisible = !EmptyDetailListVisible && EmptyDetailListVisible;
                                        epcList.RemoveAll(x => x == serial.EPC);
                                    }
                                }
                            }
                            if (epcList.Count > 0)
                            {
                                InvalidNotRegisterList.AddRange(epcList);
                                InvalidSerialCount += epcList.Count;
                                InvalidNotRegisterCount += epcList.Count;
                            }
                            // Each branch dequeues the batch, so a batch is handled once whatever
                            // the outcome.
                            EpcQueryQueue.Dequeue();
                        }
                        else if (response.Success && !response.Details.Any())
                        {
                            InvalidNotRegisterList.AddRange(epcList);
                            InvalidSerialCount += epcList.Count;
                            InvalidNotRegisterCount += epcList.Count;
                            EpcQueryQueue.Dequeue();
                        }
                        else
                        {
                            // _tagreadlock keeps TagReadEvent from reading ScannedEpcList while
                            // the failed EPCs are removed so they can be read and queued again.
                            lock (_tagreadlock)
                            {
                                foreach (var item in epcList)
                                    ScannedEpcList.Remove(item);
                            }
                            EpcQueryQueue.Dequeue();
                        }
                    }
                }
            }
        }

        public override void TagReadEvent(Com.Zebra.Rfid.Api3.TagData[] aryTags)
        {
            // Tag reads are ignored in barcode mode even if the reader is still running.
            if (ScanMode == "Barcode") return;
            // Holding _tagreadlock across the whole array keeps one read event's tags from
            // interleaving with another's or with the removal in QueueConsume.
            lock (_tagreadlock)
            {
                for (int index = 0; index < aryTags.Length; index++)
                {
                    var tagID = aryTags[index].TagID;
                    CheckScan(tagID);
                }
                // Set after every handled read event; it is not cleared in this class.
                IsScanning = true;
            }
        }

        /// <summary>
        /// Trigger press starts and release stops the RFID inventory.
        /// </summary>
        public override void HHTriggerEvent(bool pressed)
        {
            if (pressed) PerformInventory();
            else StopInventory();
        }

        /// <summary>
        /// Synchronized locks on the instance, so StopInventory and PerformInventory never run at
        /// the same time and _IsStarted matches the reader's last command.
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
            // Guards against repeated press events restarting an inventory that is already
            // running.
            if (_IsStarted) return;
            rfidModel.PerformInventory();
            _IsStarted = true;
        }

        /// <summary>
        /// The base class handles the connection change first; on connect the reader power and beep
        /// are then set up again.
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
    }
}
