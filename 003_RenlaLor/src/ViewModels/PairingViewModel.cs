/*
 * Backs a screen that pairs or unpairs a contiguous range of 24-character tag codes with one line
 * of a receiving order. It also looks up a single tag and uploads a photo for that tag's item. The
 * global operation mode picks the flow: in Pairing mode the constructor loads the order's detail
 * lines through GetData, and in UnPair mode the server checks the start tag, and its reply fixes
 * the selected detail. SearchSerial validates each scanned start or end code and keeps StartEpc,
 * EndEpc and TotalCount consistent; UploadData then turns that range into one record per code,
 * sends them, and after a confirmed success calls ClearData and, in Pairing mode, reloads the
 * details. QueryTagAsync and SearchItemLive fill the display properties for one tag, and a photo
 * upload is tied to the item found by the last lookup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Acr.UserDialogs;
using JsonDataClass;
using JsonDataClass.HHT;
using JsonDataClass.V2;
using Plugin.Media;
using Plugin.Media.Abstractions;
using RenlaLor.Data;
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.Services;
using RenlaLor.Views;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;
using Image = Xamarin.Forms.Image;

namespace RenlaLor.ViewModels
{
    public class PairingViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the whole serial record from the last successful tag lookup, alongside the
        /// separate display strings copied from it.
        /// </summary>
        private JsonSerial _itemSerial;
        
        private string _epcNo;
        private string _serial;
        private string _itemMaster;
        private string _description;
        private string _category;
        private string _size;
        private string _color;
        private string _location;
        private string _orderno;
        private string _date;
        private string _status;
        
        private decimal _qty;
        private string _imageStr;

        private bool _isDetail = false;
        
        /// <summary>
        /// Work list that UploadData builds from the start code and TotalCount. ClearData empties
        /// it after a confirmed success, and UploadData empties it at once when the upload fails.
        /// </summary>
        private List<JsonItemSerial> ScannedSerials;
        /// <summary>
        /// Order line that the range is paired with or released from. Within this class it is only
        /// assigned null in ClearData and a copy built from the server reply in the UnPair branch
        /// of SearchSerial, so in Pairing mode it must be set from outside before UploadData reads
        /// it.
        /// </summary>
        public JsonDetail SelectedDetail;

        /// <summary>
        /// StartEpc and EndEpc bound the range. TotalCount is the end running number minus the
        /// start running number plus one, and it stays 1 while only the start is known.
        /// </summary>
        private string _startEpc;
        private string _endEpc;
        private long _totalCount;
      
        /// <summary>
        /// Both counters are filled only from the server reply when a first start code is accepted
        /// in UnPair mode, and ClearData resets them to zero.
        /// </summary>
        private decimal _detailCount;
        private decimal _registeredCount;
        
        private ObservableCollection<JsonDetail> _details;
        private string _btnText;

        private bool _endEpcEnabled;
        /// <summary>
        /// The start input is disabled in Pairing mode and enabled otherwise, and ClearData applies
        /// the same rule again. The mode is read only when the instance is created.
        /// </summary>
        private bool _startEpcEnabled = GlobalVariables.OpMode == OperationMode.Pairing ? false : true;

        private string _title;

        protected IUserDialogs _Dialogs { get; }


        /// <summary>
        /// Order must be set before GetData runs, because GetData reads Order.OrderId. In Pairing
        /// mode GetData starts without being awaited, so the constructor returns while the details
        /// load and GetData sets BtnText later. In UnPair mode the scan prompt appears at once.
        /// </summary>
        public PairingViewModel(JsonOrder order)
        {
            _Dialogs = UserDialogs.Instance;

            Order = order;
            ScannedSerials = new List<JsonItemSerial>();
            if (GlobalVariables.OpMode == OperationMode.Pairing)
            {
                GetData();
            }
            else BtnText = Application.Current.Resources["ScanMessage"] as string;
            
            Title = GlobalVariables.OpMode == OperationMode.Pairing
                ? Application.Current.Resources["Pairing"] as string
                : Application.Current.Resources["UnPair"] as string;
        }

        /// <summary>
        /// Fetches the detail lines of this single order and returns true only when the call
        /// succeeds and at least one line comes back. The flag passed to the service is true in
        /// UnPair mode. An empty result leaves Details unchanged and shows a no-details prompt. Any
        /// exception, including one from the service call, is shown in an error popup and gives
        /// false.
        /// </summary>
        public async Task<bool> GetData()
        {
            bool success = false;
            JsonDetailResponse resp = new JsonDetailResponse();
                
            try
            {
                // The loading dialog is disposed when the using block ends, so it closes before
                // any popup appears.
                using (_Dialogs.Loading("Loading...", null, null, true))
                {
                    // The single order id is sent as a one-element array.
                    resp = await SyncService.GetMultiReceivingOrderDetails(new long[] {(long)Order.OrderId}, GlobalVariables.OpMode == OperationMode.UnPair);
                }

                if (resp.Success)
                {
                    if (resp.Details.Count > 0)
                    {
                        Details = new ObservableCollection<JsonDetail>(resp.Details);
                        BtnText = Application.Current.Resources["PleaseSelectSKU"] as string;
                        success = true;
                    }
                    else
                    {
                        BtnText = Application.Current.Resources["NoDetailsMessage"] as string;
                    }
                }
                else
                {
                    ErrorPopupPage popupView = new ErrorPopupPage(resp.Message, true);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);

                    // On an unauthorized reply the stored token flag is cleared and the main page
                    // is replaced with the login page. This happens only after the error popup
                    // completes with true.
                    if (resp.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        if (await popupView.PagePopupTask)
                        {
                            GlobalSettings.HasToken = false;
                            Application.Current.MainPage = new LoginAppPage();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorPopupPage popupView2 = new ErrorPopupPage(ex.Message, true);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView2);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Parses a decimal running number into a long. If parsing fails it returns 0 and pushes an
        /// error popup from a background task that is not awaited, so the caller carries on with 0
        /// before the popup appears. Thirteen digits stay below long.MaxValue, so the 13-character
        /// slices used here fit.
        /// </summary>
        long ConvertStringToInteger(string str)
        {
            long number = 0;
            try
            {
                number = long.Parse(str);
            }
            catch (Exception ex)
            {
                var task = Task.Run(async () =>
                {
                    ErrorPopupPage popupView = new ErrorPopupPage("Running serial contains characters which are not hex",
                        true);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
                });
            }

            return number;
        }

        /// <summary>
        /// Builds TotalCount records starting at StartEpc and sends them in one call. It needs
        /// StartEpc, SelectedDetail and Order to be set. The returned value starts as true and
        /// changes only after a success popup completes with true: it then takes the result of the
        /// reload in Pairing mode, or true in UnPair mode.
        /// </summary>
        public async Task<bool> UploadData()
        {
            bool succ = true;
            JsonBatchResponse resp = new JsonBatchResponse();
            if (TotalCount > 0)
            {
                // Characters 11 to 23 of the 24-character code hold the running number, and
                // characters 0 to 10 are the prefix that every record keeps.
                long starting = ConvertStringToInteger(StartEpc.Substring(11, 13));
                
                for (int i = 0; i < TotalCount; i++)
                {
                    // Example: starting 5 with TotalCount 3 gives running parts 0000000000005,
                    // 0000000000006 and 0000000000007. Each is appended to the start code's
                    // 11-character prefix and used as both SerialNo and EpcNo. PadLeft restores
                    // the leading zeros that the long conversion dropped.
                    string bs = Convert.ToString(starting).PadLeft(13, '0');

                    ScannedSerials.Add(new JsonItemSerial()
                    {
                        SerialNo = StartEpc.Substring(0, 11) + bs.ToUpper(),
                        EpcNo = StartEpc.Substring(0, 11) + bs.ToUpper(),
                        DetailId = SelectedDetail.DetailId,
                        ItemMasterId = SelectedDetail.ItemMasterId,
                        ItemUomId = SelectedDetail.ItemUomId,
                        OrderId = Convert.ToInt64(Order.OrderId),
                        Qty = 1
                    });

                    starting++;
                }

                // ScannedSerials is appended to rather than replaced, so this upload relies on the
                // list being empty when the method starts.
                if (ScannedSerials.Count > 0)
                {
                    using (_Dialogs.Loading("Uploading data to cloud...", null, null, true))
                    {
                        await Task.Run(async () =>
                        {
                            // The last argument is true in Pairing mode and false in UnPair mode.
                            resp = await SyncService.UpdateReceivingOrder(ScannedSerials, Convert.ToInt64(Order.OrderId), GlobalVariables.OpMode == OperationMode.Pairing);
                        });
                    }

                    if (resp.Success)
                    {
                        SuccessPopupPage popupView = new SuccessPopupPage(resp.Message);
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
                        if (await popupView.PagePopupTask)
                        {
                            // ClearData empties the range and the work list before the reload, so
                            // the next upload starts from a fresh range.
                            ClearData();
                            if (GlobalVariables.OpMode == OperationMode.Pairing) {
                                succ = await GetData();
                            }
                            else succ = resp.Success;
                        }
                    }
                    else
                    {
                        ErrorPopupPage popupView = new ErrorPopupPage(resp.Message, true);
                        // The list is emptied before the popup appears, so a retry rebuilds it
                        // from the same range and does not send the records twice.
                        ScannedSerials.Clear();
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);

                        if (resp.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            if (await popupView.PagePopupTask)
                            {
                                GlobalSettings.HasToken = false;
                                Application.Current.MainPage = new LoginAppPage();
                            }
                        }
                    }
                }
            }
            else
            {
                // Reached when TotalCount is zero, which means no start code was accepted or the
                // range was reset. The method still returns true here.
                ErrorPopupPage popupView = new ErrorPopupPage("No tags has been scanned", true);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
            }

            return succ;
        }

        /// <summary>
        /// Looks up the code in EpcNo after trimming surrounding spaces. An empty or null field
        /// shows an error popup, and any exception is shown in a popup instead of being thrown to
        /// the caller.
        /// </summary>
        public async Task QueryTagAsync()
        {
            try
            {
                if (!string.IsNullOrEmpty(EpcNo))
                {
                    await SearchItemLive(EpcNo.Trim());
                }
                else
                {
                    ErrorPopupPage popupView = new ErrorPopupPage("Search field is empty", true);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
                }
            }
            catch (Exception ex)
            {
                ErrorPopupPage popupView = new ErrorPopupPage(ex.Message, true);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
            }
        }

        /// <summary>
        /// On success, copies the record into ItemSerial and each display field and sets IsDetail
        /// to true. On failure, reports the tag as not paired and leaves the previous values in
        /// place. IsDetail is never set back to false here.
        /// </summary>
        private async Task SearchItemLive(String epc)
        {
            try
            {
                JsonSingleSerialResponse resp = new JsonSingleSerialResponse();
                using (_Dialogs.Loading("Searching...", null, null, true))
                {
                    await Task.Run(async () =>
                    {
                        resp = await SyncService.GetSerialDetails(epc);
                    });
                }

                if (resp.Success)
                {
                    IsDetail = true;
                    ItemSerial = resp.SerialNo;

                    // The Base64 image is decoded once. The factory returns a new MemoryStream on
                    // each call, so the image source can be read more than once.
                    if (!string.IsNullOrEmpty(resp.SerialNo.Image))
                    {
                        byte[] bytes =
                            System.Convert.FromBase64String(resp.SerialNo.Image);
                        
                        Image = ImageSource.FromStream(() => { return new MemoryStream(bytes);});
                    }
                    else
                    {
                        // With no image, a file name is assigned, which Xamarin.Forms converts
                        // into a file image source.
                        Image = "no_image_icon.png";
                    }
                    
                    Serial = resp.SerialNo.SerialNo;
                    Qty = resp.SerialNo.Qty;
                    ItemMaster = resp.SerialNo.ItemMasterCode;
                    Description = resp.SerialNo.Description;
                    Category = resp.SerialNo.ItemCategory;
                    Size = resp.SerialNo.Size;
                    Color = resp.SerialNo.Color;
                    Location = resp.SerialNo.Location;
                    OrderNo = resp.SerialNo.OrderNo;
                    Date = resp.SerialNo.ReceivedDate.ToString();
                    Status = resp.SerialNo.Status;
                }
                else
                {
                    ErrorPopupPage popupView = new ErrorPopupPage("Scanned tag " + epc + " is not paired!", true);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
                }
            }
            catch (Exception ex)
            {
                ErrorPopupPage popupView = new ErrorPopupPage(ex.Message, true);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
            }
        }
        
        /// <summary>
        /// Opens the rear camera and, if a photo is taken, asks for confirmation before Upload runs
        /// with it. A cancelled capture returns null and does nothing. Any exception is reported as
        /// the camera being unavailable, whatever its cause.
        /// </summary>
        public async void TakePhoto()
        {
            try
            {
                // The photo is scaled so that its longer side is at most 2000 pixels, compressed
                // at quality 50, and not saved to the album.
                var photo = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()
                {
                    DefaultCamera = CameraDevice.Rear,
                    Directory = "Xamarin",
                    Name = $"SKU.png",
                    CustomPhotoSize = 50,
                    PhotoSize = PhotoSize.MaxWidthHeight,
                    MaxWidthHeight = 2000,
                    SaveToAlbum = false,
                    CompressionQuality = 50
                });

                if (photo != null)
                {
                    ConfirmPopupPage popupView = new ConfirmPopupPage(Application.Current.Resources["SubmitMessage"] as string, () => Upload(photo));
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
                }
            }
            catch (Exception ex)
            {
                ErrorPopupPage popupView = new ErrorPopupPage("Camera is not available", true);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
            }
        }

        /// <summary>
        /// Sends the photo as Base64 text for the item of the last lookup. On success it shows the
        /// photo itself on screen; on failure it shows the service message.
        /// </summary>
        private async void Upload(MediaFile photo)
        {
            ResponseMessage resp = new ResponseMessage();
            
            // ImageStr keeps the encoded text after the call, whatever the outcome.
            ImageStr = ImageHelper.Base64StreamToStr(photo.GetStream());
            
            using (_Dialogs.Loading("Uploading image...", null, null, true))
            {
                await Task.Run(async () =>
                {
                    // ItemMasterId comes from the last successful tag lookup, so ItemSerial has to
                    // be set before a photo can be uploaded.
                    resp = await SyncService.UpdateSkuImage(ItemSerial.ItemMasterId, ImageStr);
                });
            }

            if (resp.Success)
            {
                // Each call to this factory opens a new stream from the media file, so the image
                // source can be read again.
                Image = ImageSource.FromStream(() =>
                {
                    return photo.GetStream();
                });

                SuccessPopupPage popupView = new SuccessPopupPage(resp.Message);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
            }
            else
            {
                ErrorPopupPage popupView = new ErrorPopupPage(resp.Message, true);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
            }
        }
        
        

        #region Getters Setters

        public JsonSerial ItemSerial
        {
            get { return _itemSerial; }
            set
            {
                _itemSerial = value;
                OnPropertyChanged(nameof(ItemSerial));
            }
        }
        
        public string EpcNo
        {
            get { return _epcNo; }
            set
            {
                _epcNo = value;
                OnPropertyChanged(nameof(EpcNo));
            }
        }

        public string Serial
        {
            get { return _serial; }
            set
            {
                _serial = value;
                OnPropertyChanged(nameof(Serial));
            }
        }

        public string ItemMaster
        {
            get { return _itemMaster; }
            set
            {
                _itemMaster = value;
                OnPropertyChanged(nameof(ItemMaster));
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public string Category
        {
            get { return _category; }
            set
            {
                _category = value;
                OnPropertyChanged(nameof(Category));
            }
        }

        public string Size
        {
            get { return _size; }
            set
            {
                _size = value;
                OnPropertyChanged(nameof(Size));
            }
        }

        public string Color
        {
            get { return _color; }
            set
            {
                _color = value;
                OnPropertyChanged(nameof(Color));
            }
        }

        public string Location
        {
            get { return _location; }
            set
            {
                _location = value;
                OnPropertyChanged(nameof(Location));
            }
        }

        public string OrderNo
        {
            get { return _orderno; }
            set
            {
                _orderno = value;
                OnPropertyChanged(nameof(OrderNo));
            }
        }

        public string Date
        {
            get { return _date; }
            set
            {
                _date = value;
                OnPropertyChanged(nameof(Date));
            }
        }

        public string Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged(nameof(Status));
            }
        }
        
        public decimal Qty
        {
            get { return _qty; }
            set
            {
                _qty = value;
                OnPropertyChanged(nameof(Qty));
            }
        }

        /// <summary>
        /// Private auto-property that serves as the backing store for Image.
        /// </summary>
        ImageSource _image { get; set; }
        public ImageSource Image
        {
            get { return _image; }
            set
            {
                _image = value;
                OnPropertyChanged(nameof(Image));
            }
        }

        public string ImageStr
        {
            get { return _imageStr; }
            set
            {
                _imageStr = value;
                OnPropertyChanged(nameof(ImageStr));
            }
        }

        public bool IsDetail
        {
            get { return _isDetail; }
            set
            {
                _isDetail = value;
                OnPropertyChanged(nameof(IsDetail));
            }
        }
       
        /// <summary>
        /// Resets the range, the selected detail, the counters and the work list, and restores the
        /// prompt and input states that depend on the mode. Details and the fields filled by a tag
        /// lookup are left unchanged.
        /// </summary>
        public void ClearData()
        {
            StartEpc = null;
            SelectedDetail = null;
            EndEpc = null;

            BtnText = GlobalVariables.OpMode == OperationMode.Pairing ? Application.Current.Resources["PleaseSelectSKU"] as string : Application.Current.Resources["ScanMessage"] as string;
           
            ScannedSerials.Clear();
            TotalCount = 0;
            DetailCount = 0;
            RegisteredCount = 0;

            StartEpcEnabled = GlobalVariables.OpMode == OperationMode.Pairing ? false : true;
            EndEpcEnabled = false;
        }

        public string StartEpc
        {
            get { return _startEpc; }
            set
            {
                _startEpc = value;
                OnPropertyChanged(nameof(StartEpc));
            }
        }

        public string EndEpc
        {
            get { return _endEpc; }
            set
            {
                _endEpc = value;
                OnPropertyChanged(nameof(EndEpc));
            }
        }

        public long TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value;
                OnPropertyChanged(nameof(TotalCount));
            }
        }

        public decimal DetailCount
        {
            get { return _detailCount; }
            set
            {
                _detailCount = value;
                OnPropertyChanged(nameof(DetailCount));
            }
        }

        public decimal RegisteredCount
        {
            get { return _registeredCount; }
            set
            {
                _registeredCount = value;
                OnPropertyChanged(nameof(RegisteredCount));
            }
        }

        /// <summary>
        /// Order passed to the constructor. Its OrderId is sent on every service call, and its
        /// OrderNo appears in the not-found message.
        /// </summary>
        private JsonOrder Order { get; set; }

        public ObservableCollection<JsonDetail> Details
        {
            get { return _details; }
            set
            {
                _details = value;
                OnPropertyChanged(nameof(Details));
            }
        }

        public string BtnText
        {
            get { return _btnText; }
            set
            {
                _btnText = value;
                OnPropertyChanged(nameof(BtnText));
            }
        }

        public bool EndEpcEnabled
        {
            get { return _endEpcEnabled; }
            set
            {
                _endEpcEnabled = value;
                OnPropertyChanged(nameof(EndEpcEnabled));
            }
        }

        public bool StartEpcEnabled
        {
            get { return _startEpcEnabled; }
            set
            {
                _startEpcEnabled = value;
                OnPropertyChanged(nameof(StartEpcEnabled));
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name. If there are no subscribers, nothing happens.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
        
        /// <summary>
        /// Validates one scanned code and sets it as the start or end of the range. A code is
        /// accepted only if it has 24 characters, characters 11 to 23 are digits, and the first
        /// four characters match a fixed prefix. Start and end must share their first 11
        /// characters, and the start's running number must not exceed the end's. Example: running
        /// numbers 5 and 12 give TotalCount 12 - 5 + 1 = 8. A prefix mismatch keeps the previous
        /// values and only shows a popup.
        /// </summary>
        public async void SearchSerial(string serial, bool isStart)
        {
            // Because && stops at the first false test, Substring runs only after the length is
            // known to be 24.
            if (serial.Length == 24 && serial.Substring(11, 13).All(char.IsDigit) && serial.Substring(0,4).Equals("F801"))
            {
                if (GlobalVariables.OpMode == OperationMode.Pairing)
                {
                    if (isStart)
                    {
                        // When an end is already chosen, a new start is taken only if it is not
                        // above the end and has the same prefix, and TotalCount is then
                        // recomputed.
                        if (!String.IsNullOrEmpty(EndEpc))
                        {
                            if (ConvertStringToInteger(serial.Substring(11, 13)) <= ConvertStringToInteger(EndEpc.Substring(11, 13)))
                            {
                                if (serial.Substring(0, 11).Equals(EndEpc.Substring(0, 11)))
                                {
                                    StartEpc = serial;
                                    TotalCount = ConvertStringToInteger(EndEpc.Substring(11, 13)) -
                                                 ConvertStringToInteger(StartEpc.Substring(11, 13)) + 1;
                                }
                                else
                                {
                                    ErrorPopupPage popupView = new ErrorPopupPage(Application.Current.Resources["DigitMatchMessage"] as string, true);
                                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
                                }
                            }
                            else
                            {
                                // A start above the end clears both ends and locks the end input,
                                // so the whole range has to be scanned again.
                                StartEpc = null;
                                EndEpc = null;
                                TotalCount = 0;
                                EndEpcEnabled = false;
                                ErrorPopupPage popupView = new ErrorPopupPage(Application.Current.Resources["GreaterMessage"] as string, true);
                                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
                            }
                        }
                        else
                        {
                            // First start: the range is a single code and the end input is
                            // unlocked.
                            StartEpc = serial;
                            TotalCount = 1;
                            EndEpcEnabled = true;
                        }
                    }
                    else
                    {
                        // This branch reads StartEpc. EndEpcEnabled is set to true only after a
                        // start has been accepted.
                        if (ConvertStringToInteger(StartEpc.Substring(11, 13)) <= ConvertStringToInteger(serial.Substring(11, 13)))
                        {
                            if (StartEpc.Substring(0, 11).Equals(serial.Substring(0, 11)))
                            {
                                EndEpc = serial;
                                TotalCount = ConvertStringToInteger(EndEpc.Substring(11, 13)) -
                                             ConvertStringToInteger(StartEpc.Substring(11, 13)) + 1;
                            }
                            else
                            {
                                ErrorPopupPage popupView = new ErrorPopupPage(Application.Current.Resources["DigitMatchMessage"] as string, true);
                                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
                            }
                        }
                        else
                        {
                            StartEpc = null;
                            EndEpc = null;
                            TotalCount = 0;
                            EndEpcEnabled = false;
                            ErrorPopupPage popupView = new ErrorPopupPage(Application.Current.Resources["GreaterMessage"] as string, true);
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
                        }
                    }
                }
                else
                {
                    // UnPair mode asks the server whether the code belongs to this order before
                    // applying any range rule.
                    JsonDataClass.Dorvanix.V2.JsonSingleSerialResponse resp = new JsonDataClass.Dorvanix.V2.JsonSingleSerialResponse();
                    using (_Dialogs.Loading("Searching serial...", null, null, true))
                    {
                        await Task.Run(async () =>
                        {
                            resp = await SyncService.CheckReceivingSerial(serial, (long)Order.OrderId);
                        });
                    }
                    
                    if (resp.Success)
                    {
                        if (isStart)
                        {
                            if (!String.IsNullOrEmpty(EndEpc))
                            {
                                if (ConvertStringToInteger(serial.Substring(11, 13)) <=
                                    ConvertStringToInteger(EndEpc.Substring(11, 13)))
                                {
                                    // In addition to the prefix and order rules, each code must
                                    // belong to the same order line as the start.
                                    if (resp.SerialNo.DetailId == SelectedDetail.DetailId)
                                    {
                                        if (serial.Substring(0, 11).Equals(EndEpc.Substring(0, 11)))
                                        {
                                            StartEpc = serial;
                                            TotalCount = ConvertStringToInteger(EndEpc.Substring(11, 13)) -
                                                         ConvertStringToInteger(StartEpc.Substring(11, 13)) + 1;
                                        }
                                        else
                                        {
                                            ErrorPopupPage popupView = new ErrorPopupPage(Application.Current.Resources["DigitMatchMessage"] as string, true);
                                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
                                        }
                                    }
                                    else
                                    {
                                        ErrorPopupPage popupView = new ErrorPopupPage(Application.Current.Resources["SameSkuMessage"] as string, true);
                                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance
                                            .PushAsync(popupView);
                                    }
                                }
                                else
                                {
                                    StartEpc = null;
                                    EndEpc = null;
                                    TotalCount = 0;
                                    EndEpcEnabled = false;
                                    ErrorPopupPage popupView = new ErrorPopupPage(Application.Current.Resources["GreaterMessage"] as string, true);      
                                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
                                }
                            }
                            else
                            {
                                // The first accepted start fixes the order line for the whole
                                // range from the server reply, together with the label and
                                // counters shown to the user.
                                StartEpc = serial;
                                SelectedDetail = new JsonDetail()
                                {
                                    ItemMasterId = resp.SerialNo.ItemMasterId.Value,
                                    ItemUomId = resp.SerialNo.ItemUomId.Value,
                                    DetailId = resp.SerialNo.DetailId
                                };
                                TotalCount = 1;
                                EndEpcEnabled = true;
                                BtnText = resp.SerialNo.ItemMasterCode + " - " + resp.SerialNo.Description;
                                DetailCount = resp.SerialNo.DetailQty;
                                RegisteredCount = resp.SerialNo.GeneratedQty;
                            }
                        }
                        else
                        {
                            if (ConvertStringToInteger(StartEpc.Substring(11, 13)) <=
                                ConvertStringToInteger(serial.Substring(11, 13)))
                            {
                                if (resp.SerialNo.DetailId == SelectedDetail.DetailId)
                                {
                                    if (StartEpc.Substring(0, 11).Equals(serial.Substring(0, 11)))
                                    {
                                        EndEpc = serial;
                                        TotalCount = ConvertStringToInteger(EndEpc.Substring(11, 13)) -
                                                     ConvertStringToInteger(StartEpc.Substring(11, 13)) + 1;
                                    }
                                    else
                                    {
                                        ErrorPopupPage popupView = new ErrorPopupPage(Application.Current.Resources["DigitMatchMessage"] as string, true);
                                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
                                    }
                                }
                                else
                                {
                                    ErrorPopupPage popupView = new ErrorPopupPage(Application.Current.Resources["SameSkuMessage"] as string, true);
                                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance
                                        .PushAsync(popupView);
                                }
                            }
                            else
                            {
                                StartEpc = null;
                                EndEpc = null;
                                TotalCount = 0;
                                EndEpcEnabled = false;
                                ErrorPopupPage popupView = new ErrorPopupPage(Application.Current.Resources["GreaterMessage"] as string, true);
                                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
                            }
                        } 
                    }
                    else
                    {
                        // The not-found message is built in English or Chinese from the global
                        // language flag, not taken from the resources.
                        string message = null;
                        if (GlobalSettings.IsEnglish)
                            message = serial + " not found in " + Order.OrderNo;
                        else message = serial + " 不存在于订单 " + Order.OrderNo + " 内";
                                
                        ErrorPopupPage popupView = new ErrorPopupPage(message, true);
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
                    }
                }
            }
            else if (serial.Length != 24)
            {
                ErrorPopupPage popupView = new ErrorPopupPage(Application.Current.Resources["LengthMessage"] as string, true);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
            }
            else if (!serial.Substring(11, 13).All(char.IsDigit))
            {
                ErrorPopupPage popupView = new ErrorPopupPage(Application.Current.Resources["AlphabetMessage"] as string, true);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
            }
            else 
            {
                ErrorPopupPage popupView = new ErrorPopupPage(Application.Current.Resources["StartDigitMessage"] as string, true);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupView);
            }
        }
    }
}
