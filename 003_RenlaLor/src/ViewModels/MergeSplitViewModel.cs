/*
 * Serves the merge, pallet and split screens, picking its behaviour from OpMode at each call. In
 * merge and pallet mode, SearchSerial only collects barcodes into TempTags. QueryTagAsync resolves
 * them into ScannedSerials and AllSerials, and UploadData sends those with a target serial chosen
 * on BarcodeScanPage. In split mode, SearchSerial fills Serial, RegradedSerial and SplitQty from
 * the server, and UploadData sends the split. ClearData and SetView return the screen to its empty
 * serial-list view.
 */
using Acr.UserDialogs;
using Com.Zebra.Rfid.Api3;
using JsonDataClass;
using RenlaLor.Data;
using RenlaLor.Models;
using RenlaLor.Services;
using RenlaLor.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using static RenlaLor.Data.GlobalVariables;

namespace RenlaLor.ViewModels
{
    /// <summary>
    /// Merge and pallet (OpMode Merge, Palletize): read or keyed serials gather as temporary tags,
    /// Query turns them into serials, and Confirm asks for the serial they merge into or the pallet
    /// they go on. Split (any other mode): one serial is looked up and a quantity is split off it
    /// into new labels.
    /// </summary>
    public class MergeSplitViewModel : TC20BaseViewModel
    {
        private readonly INavigation _navigation;
        private ObservableCollection<TagItem> _tempTags;
        private ObservableCollection<JsonItemSerial> _allSerials;
        /// <summary>
        /// _isParent starts true, so a split makes one label until the user picks the child option.
        /// </summary>
        private bool _isSerial, _isTemporary, _isParent = true;
        private string _serial, _regradedSerial;
        /// <summary>
        /// _labelQty starts at 1, and ClearData restores that same value.
        /// </summary>
        private int _splitQty, _labelQty = 1;

        public MergeSplitViewModel(INavigation navigation)
        {
            _navigation = navigation;
            _Dialogs = UserDialogs.Instance;
            // The title is fixed from the mode at construction and does not follow later changes
            // to OpMode.
            Title = OpMode == OperationMode.Merge ? "Merge" : OpMode == OperationMode.Palletize ? "Pallet" : "Split";
            AllSerials = new ObservableCollection<JsonItemSerial>();
            ScannedSerials = new List<JsonItemSerial>();
            TempTags = new ObservableCollection<TagItem>();
            SetView();
            // Assigned to SearchRead, so whatever invokes SearchRead with a barcode runs
            // SearchSerial.
            SearchRead = SearchSerial;
        }

        /// <summary>
        /// Being async void, its errors and completion cannot be awaited by the caller.
        /// </summary>
        public async void SearchSerial(string barcode)
        {
            if (OpMode == OperationMode.Merge || OpMode == OperationMode.Palletize)
            {
                // Switches the screen to the temporary-tag list while barcodes are being gathered.
                IsSerial = false;
                IsTemporary = true;
                // Duplicate barcodes are ignored, so reading the same label twice adds one row
                // with Qty 1.
                if (TempTags.FirstOrDefault(x => x.SerialNo == barcode) == null)
                    TempTags.Add(new TagItem { SerialNo = barcode, Description = "", Qty = 1 });
                return;
            }

            JsonItemSerialResponse resp = new JsonItemSerialResponse();
            using (_Dialogs.Loading("Searching serial..."))
            {
                resp = await SyncService.GetSerialByLoc(barcode, false, true, false, true, false);
            }
            if (resp.Success)
            {
                Serial = resp.SerialNo.SerialNo;
                RegradedSerial = resp.SerialNo.RegradedSerialNo;
                // The serial's quantity is cast to int, which drops any fraction, so 12.7 becomes
                // 12.
                SplitQty = (int)resp.SerialNo.Qty;
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Error", resp.Message, "OK");
            }
        }

        /// <summary>
        /// Serials the server does not know, or of another item than the first one, are left out.
        /// </summary>
        public async Task<ResponseMessage> QueryTagAsync()
        {
            var resp = new ResponseMessage();
            // Every gathered barcode is sent in one request.
            var response = await SyncService.GetSerialByEpcList(TempTags.Select(x => x.SerialNo).ToList());
            resp.Success = response.Success;
            resp.Message = response.Message;
            if (response.Success)
            {
                // The collections are updated on the main thread because they are bound to the
                // page. This may run after the method has already returned resp.
                Device.BeginInvokeOnMainThread(() =>
                {
                    foreach (var serial in response.SerialNos)
                    {
                        // A serial is added only when no scanned serial has its number and every
                        // scanned serial has its item code. With an empty list the first one
                        // always passes. Example: A of item X is added; then B of item Y fails
                        // because A's item is X, and a repeat of A fails on its number.
                        if (ScannedSerials.All(x => x.SerialNo != serial.SerialNo && x.ItemMasterCode == serial.ItemMasterCode))
                        {
                            ScannedSerials.Add(serial);
                            AllSerials.Add(serial);
                        }
                    }
                    // On success the gathered barcodes are dropped and the screen goes back to the
                    // serial list.
                    TempTags.Clear();
                    SetView();
                });
            }
            return resp;
        }

        /// <summary>
        /// An early return carries only a message and skips the server. The success alert and
        /// ClearData run only when the server reports success.
        /// </summary>
        public async Task<ResponseMessage> UploadData()
        {
            var resp = new ResponseMessage();
            if (OpMode == OperationMode.Merge || OpMode == OperationMode.Palletize)
            {
                if (ScannedSerials.Count == 0)
                {
                    resp.Message = "No serials scanned";
                    return resp;
                }
                // The page gets the scanned serials and lets the user scan the target serial.
                // PageClosedTask completes with false when no target was taken.
                var page = new BarcodeScanPage(ScannedSerials);
                await _navigation.PushAsync(page);
                if (!await page.PageClosedTask)
                {
                    resp.Message = "No target serial scanned";
                    return resp;
                }
                using (_Dialogs.Loading("Uploading data to cloud..."))
                {
                    // Merge sends the serials with the target serial. Any other mode on this path
                    // is Palletize and sends them with the pallet.
                    resp = OpMode == OperationMode.Merge
                        ? await SyncService.UpdateMergeSerial(ScannedSerials, page.Serial)
                        : await SyncService.UpdatePallet(ScannedSerials, page.Serial, true);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(Serial))
                {
                    resp.Message = "No serial scanned";
                    return resp;
                }
                using (_Dialogs.Loading("Uploading data to cloud..."))
                {
                    // A parent split always asks for 1 label. A child split asks for LabelQty
                    // labels.
                    resp = await SyncService.CreateSplitSerial(Serial, SplitQty, IsParent ? 1 : LabelQty, null, false);
                }
            }
            if (resp.Success)
            {
                await Application.Current.MainPage.DisplayAlert("Success", resp.Message, "OK");
                // Clearing after success lets the next job start from an empty screen.
                await ClearData();
            }
            return resp;
        }

        public async Task<bool> ClearData()
        {
            ScannedSerials.Clear();
            AllSerials.Clear();
            TempTags.Clear();
            Serial = RegradedSerial = null;
            SplitQty = 0;
            LabelQty = 1;
            SetView();
            return true;
        }

        /// <summary>
        /// Shows the serial list and hides the temporary-tag list. QueryTagAsync and ClearData both
        /// use it to leave the gathering view.
        /// </summary>
        private void SetView()
        {
            IsTemporary = false;
            IsSerial = true;
        }

        #region Properties
        protected IUserDialogs _Dialogs { get; }
        public string Title { get; set; }
        public List<JsonItemSerial> ScannedSerials { get; set; }

        public ObservableCollection<TagItem> TempTags
        {
            get { return _tempTags; }
            set { _tempTags = value; OnPropertyChanged("TempTags"); }
        }

        public ObservableCollection<JsonItemSerial> AllSerials
        {
            get { return _allSerials; }
            set { _allSerials = value; OnPropertyChanged("AllSerials"); }
        }

        public bool IsSerial
        {
            get { return _isSerial; }
            set { _isSerial = value; OnPropertyChanged("IsSerial"); }
        }

        public bool IsTemporary
        {
            get { return _isTemporary; }
            set { _isTemporary = value; OnPropertyChanged("IsTemporary"); }
        }

        /// <summary>
        /// Raises IsChild too, so controls bound to either property stay in step.
        /// </summary>
        public bool IsParent
        {
            get { return _isParent; }
            set { _isParent = value; OnPropertyChanged("IsParent"); OnPropertyChanged("IsChild"); }
        }

        /// <summary>
        /// The inverse of IsParent with no field of its own. Setting it goes through IsParent, so
        /// both notifications fire.
        /// </summary>
        public bool IsChild
        {
            get { return !_isParent; }
            set { IsParent = !value; }
        }

        public string Serial
        {
            get { return _serial; }
            set { _serial = value; OnPropertyChanged("Serial"); }
        }

        public string RegradedSerial
        {
            get { return _regradedSerial; }
            set { _regradedSerial = value; OnPropertyChanged("RegradedSerial"); }
        }

        public int SplitQty
        {
            get { return _splitQty; }
            set { _splitQty = value; OnPropertyChanged("SplitQty"); }
        }

        public int LabelQty
        {
            get { return _labelQty; }
            set { _labelQty = value; OnPropertyChanged("LabelQty"); }
        }
        #endregion
    }
}
