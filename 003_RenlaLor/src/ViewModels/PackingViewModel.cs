using Acr.UserDialogs;
using Com.Zebra.Rfid.Api3;
using JsonDataClass;
using RenlaLor.Models;
using RenlaLor.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenlaLor.ViewModels
{
    /// <summary>
    /// Packs the picked serials of picking orders: a read or scan moves its serial from the list
    /// still to pack to the scanned ones, Confirm packs those, and the list is fetched again; none
    /// left means the orders are packed.
    /// </summary>
    public class PackingViewModel : TC20BaseViewModel
    {
        private ObservableCollection<JsonItemSerial> _allSerials;

        public PackingViewModel(List<JsonItemSerial> serialList, List<string> orderNos)
        {
            _Dialogs = UserDialogs.Instance;
            AllSerials = new ObservableCollection<JsonItemSerial>(serialList);
            ScannedSerials = new List<JsonItemSerial>();
            TempTags = new ObservableCollection<TagItem>();
            OrderNos = orderNos;
            SearchRead = SearchSerial;
        }

        /// <summary>
        /// A serial not on the list is kept as a temporary tag for Query.
        /// </summary>
        public void SearchSerial(string barcode)
        {
            var serial = AllSerials.FirstOrDefault(x => x.SerialNo == barcode || x.EpcNo == barcode || x.RegradedSerialNo == barcode);
            if (serial != null)
            {
                AllSerials.Remove(serial);
                ScannedSerials.Add(serial);
            }
            else if (!ScannedSerials.Any(x => x.SerialNo == barcode || x.EpcNo == barcode) && TempTags.All(x => x.SerialNo != barcode))
            {
                TempTags.Add(new TagItem { SerialNo = barcode, Description = "", Qty = 1 });
            }
        }

        /// <summary>
        /// Looks the temporary tags up and takes the serials of them that are still to pack.
        /// </summary>
        public async Task<ResponseMessage> QueryTagAsync()
        {
            var response = await SyncService.GetSerialByEpcList(TempTags.Select(x => x.SerialNo).ToList());
            if (response.Success)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    TempTags.Clear();
                    foreach (var serial in response.SerialNos)
                        SearchSerial(serial.SerialNo);
                });
            }
            return new ResponseMessage { Success = response.Success, Message = response.Message };
        }

        /// <summary>
        /// Returns false when nothing is left to pack after a successful post.
        /// </summary>
        public async Task<bool> UploadData()
        {
            if (ScannedSerials.Count == 0)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "No serials scanned", "OK");
                return true;
            }
            ResponseMessage resMsg;
            using (_Dialogs.Loading("Uploading data to cloud..."))
            {
                resMsg = await SyncService.CreatePacking(ScannedSerials);
            }
            await Application.Current.MainPage.DisplayAlert(resMsg.Success ? "Success" : "Error", resMsg.Message, "OK");
            return !resMsg.Success || await ClearData();
        }

        public async Task<bool> ClearData()
        {
            ScannedSerials.Clear();
            TempTags.Clear();
            JsonItemSerialResponse response;
            using (_Dialogs.Loading("Fetching packing serials..."))
            {
                response = await SyncService.GetMultiPickingOrderSerials(OrderNos, true, false);
            }
            if (!response.Success)
            {
                await Application.Current.MainPage.DisplayAlert("Error", response.Message, "OK");
                return false;
            }
            AllSerials = new ObservableCollection<JsonItemSerial>(response.SerialNos);
            return AllSerials.Count > 0;
        }

        #region Properties
        protected IUserDialogs _Dialogs { get; }
        public List<string> OrderNos { get; set; }
        public List<JsonItemSerial> ScannedSerials { get; set; }
        public ObservableCollection<TagItem> TempTags { get; set; }

        public ObservableCollection<JsonItemSerial> AllSerials
        {
            get { return _allSerials; }
            set { _allSerials = value; OnPropertyChanged("AllSerials"); }
        }
        #endregion
    }
}
