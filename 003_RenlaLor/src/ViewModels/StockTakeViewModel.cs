/*
 * Keeps one row per serial of a bin and counts a row when a tag read or barcode matches its serial
 * or EPC. The constructor loads the rows and routes the base class's reader events to
 * SearchSerial, which keeps ScannedCount in step. After a successful post, the missing list is
 * frozen until the next serial is counted; ClearData reloads the bin from the server.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Com.Zebra.Rfid.Api3;
using JsonDataClass;
using RenlaLor.Models;
using RenlaLor.Services;
using Xamarin.Forms;

namespace RenlaLor.ViewModels
{
    /// <summary>
    /// Counts the serials the server holds in one bin: a read or scanned serial is counted, the
    /// counts are posted, and what was not counted is missing.
    /// </summary>
    public class StockTakeViewModel : TC20BaseViewModel
    {
        int _totalCount, _scannedCount;
        // What the last post left missing, shown until a new count starts.
        List<JsonItemSerial> _postedMissing;

        public StockTakeViewModel(List<JsonItemSerial> serialList, string binCode, string type)
        {
            BinCode = binCode;
            Type = type;
            // Load also sets TotalCount and resets ScannedCount to zero.
            Load(serialList);
            SearchRead = SearchSerial;
        }

        public string BinCode { get; }
        public string Type { get; }
        public ObservableCollection<StockCountSNItemData> AllSerials { get; } = new ObservableCollection<StockCountSNItemData>();

        public int TotalCount
        {
            get { return _totalCount; }
            set { _totalCount = value; OnPropertyChanged("TotalCount"); }
        }

        public int ScannedCount
        {
            get { return _scannedCount; }
            set { _scannedCount = value; OnPropertyChanged("ScannedCount"); }
        }

        /// <summary>
        /// Uses the frozen list from the last successful post when there is one. Otherwise it takes
        /// the rows with CountedQty zero or less and maps them back to serials with item code and
        /// quantity.
        /// </summary>
        public List<JsonItemSerial> MissingSerials => _postedMissing ??
            AllSerials.Where(x => x.CountedQty <= 0).Select(x => new JsonItemSerial { SerialNo = x.SerialNo, ItemMasterCode = x.ItemCode, Qty = x.Qty }).ToList();

        private void Load(List<JsonItemSerial> serialList)
        {
            AllSerials.Clear();
            foreach (var serial in serialList)
                AllSerials.Add(new StockCountSNItemData { SerialNo = serial.SerialNo, EpcNo = serial.EpcNo, ItemCode = serial.ItemMasterCode, Qty = serial.Qty });
            TotalCount = AllSerials.Count;
            ScannedCount = 0;
        }

        /// <summary>A serial of the bin read or scanned counts its whole quantity.</summary>
        public void SearchSerial(string code)
        {
            var row = AllSerials.FirstOrDefault(x => x.SerialNo == code || x.EpcNo == code);
            // A row already counted is skipped, so reading the same tag again changes nothing. A
            // code that matches no row is ignored.
            if (row != null && row.CountedQty <= 0)
            {
                // A new count thaws the frozen missing list, so MissingSerials is computed again
                // from the rows.
                _postedMissing = null;
                // The whole quantity is counted at once: a serial with Qty 5 gets CountedQty 5 on
                // one read.
                row.CountedQty = row.Qty;
                UpdateData(row);
            }
        }

        public void UpdateData(StockCountSNItemData itemData)
        {
            // Recounts all counted rows instead of adding one, so repeated calls give the same
            // number.
            ScannedCount = AllSerials.Count(x => x.CountedQty > 0);
        }

        public async Task<bool> UploadData()
        {
            if (ScannedCount == 0)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "No serials scanned", "OK");
                return false;
            }
            // Every row is posted, counted or not, so uncounted rows reach the server with their
            // CountedQty.
            var counted = AllSerials.Select(x => new JsonItemSerial { SerialNo = x.SerialNo, Qty = x.Qty, CountedQty = x.CountedQty }).ToList();
            ResponseMessage resp;
            using (UserDialogs.Instance.Loading("Uploading data to cloud..."))
            {
                // Type and bin code are joined by a space: Type "T" and BinCode "B01" give "T
                // B01".
                resp = await Task.Run(() => SyncService.UpdateInventory(counted, Type + " " + BinCode));
            }
            // MissingSerials is read before the field is set, so it is computed from the current
            // rows and then kept.
            if (resp.Success)
                _postedMissing = MissingSerials;
            await Application.Current.MainPage.DisplayAlert(resp.Success ? "Success" : "Error", resp.Message, "OK");
            return resp.Success;
        }

        /// <summary>Starts the count again from the server's serials; false when the bin holds none.</summary>
        public async Task<bool> ClearData()
        {
            var resp = await SyncService.GetAllSerialsByBin(Type, BinCode);
            // A failed fetch loads an empty bin, so it returns false just as for a bin with no
            // serials. Either way, both counts start again.
            Load(resp.Success ? resp.SerialNos : new List<JsonItemSerial>());
            return AllSerials.Count > 0;
        }
    }
}
