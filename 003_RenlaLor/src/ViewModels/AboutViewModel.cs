/*
 * Backs a main menu screen and a tag lookup view. GenerateMenu fills FunctionSource with tiles
 * whose commands open pairing choice popups or the quantity check page, and UpdatePendingCount
 * refreshes the badge counts on tiles by name. QueryTagAsync looks up the serial behind EpcNo
 * through SyncService and copies its details into bindable properties. TakePhoto and Upload then
 * send a new photo for that item, so a successful lookup must come first because Upload reads
 * ItemSerial. Every setter raises this class's own PropertyChanged event, and errors from any step
 * are shown in an error popup rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Xamarin.Forms;
using RenlaLor.Data;
using System.Threading.Tasks;
using System.Windows.Input;
using RenlaLor.Models;
using Plugin.Media;
using RenlaLor.Views;
using RenlaLor.Services;
using RenlaLor.Helpers;
using Rg.Plugins.Popup.Services;
using System.IO;
using System.Collections.ObjectModel;

using Acr.UserDialogs;

using JsonDataClass.V2;
using JsonDataClass.HHT;

namespace RenlaLor.ViewModels
{
    public class AboutViewModel : TC20BaseViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Set only by a successful SearchItemLive; Upload reads its ItemMasterId, so it stays null
        /// until a lookup succeeds.
        /// </summary>
        JsonSerial _itemSerial;
        /// <summary>
        /// Backing fields for the details shown after a lookup; _epcNo holds the searched tag
        /// number typed or scanned by the user.
        /// </summary>
        string _epcNo, _serial, _itemMaster, _description, _category, _size, _color, _location, _orderno, _date, _status;
        decimal _qty;
        string _imageStr;
        bool _isDetail, _isRefreshing;
        /// <summary>
        /// Starts as an empty string, so FromPage never reads null before it is first set.
        /// </summary>
        string fromPage = string.Empty;
        /// <summary>
        /// Takes the view whose IsEnabled is switched off while a pairing popup is being built. It
        /// also reads the login location code and the uppercased user name once, so later login
        /// changes do not reach this instance.
        /// </summary>
        public AboutViewModel(View content)
        {            
            _content       = content;
            _Dialogs       = UserDialogs.Instance;
            FunctionSource  = new ObservableCollection<AboutModel>();
            SelectionSource = new ObservableCollection<SelectionModel>();
            TargetWarehouse = GlobalVariables.LoginAuth.Location.Code;
            Username        = GlobalSettings.Username.ToUpper();
        }

        /// <summary>
        /// Rebuilds the menu from scratch, so calling it again does not duplicate tiles. The two
        /// register tiles appear only when pairing is enabled for the login, and the quantity check
        /// tile is always added last.
        /// </summary>
        public void GenerateMenu()
        {
            FunctionSource.Clear();
            #region "Pairing & Unpairing Option"
            // A newly constructed response object; no call fills it here, so the pairing badges
            // take whatever counts it holds on construction.
            JsonOrderPendingCountResponse cnt = new JsonOrderPendingCountResponse();
            if (GlobalVariables.LoginAuth.EnablePairing)
            {
                ICommand cmd             = new Command(PairingTapped);
                AboutModel data = new AboutModel()
                {
                    FunctionName = Application.Current.Resources["Register"] as string,
                    FunctionLogo = "pairing_icon.png",
                    IsPending    = false,
                    PendingCount = cnt.PendingPairingCount,
                    CountExceed99 = false,
                    TappedCommand= cmd
                };
                // The flags are worked out from the raw count before it is capped. For example,
                // 150 gives IsPending true and CountExceed99 true, and only then is PendingCount
                // cut to 99. Capping first would make 99 > 99 false and lose the overflow flag.
                data.IsPending     = data.PendingCount > 0;
                data.CountExceed99 = data.PendingCount > 99;
                data.PendingCount  = data.CountExceed99 ? 99 : data.PendingCount;
                FunctionSource.Add(data);
            }

            if (GlobalVariables.LoginAuth.EnablePairing)
            {
                // Second tile under the same pairing condition, labelled by prefixing "RFID " to
                // the register resource text and opening the RFID variant of the pairing popup.
                ICommand cmd = new Command(RfidPairingTapped);
                AboutModel data = new AboutModel()
                {
                    FunctionName = "RFID " + Application.Current.Resources["Register"]?.ToString(),
                    FunctionLogo = "pairing_icon.png",
                    IsPending = false,
                    PendingCount = cnt.PendingPairingCount,
                    CountExceed99 = false,
                    TappedCommand = cmd
                };
                data.IsPending = data.PendingCount > 0;
                data.CountExceed99 = data.PendingCount > 99;
                data.PendingCount = data.CountExceed99 ? 99 : data.PendingCount;
                FunctionSource.Add(data);
            }
            #endregion

            #region "Qty Check Option"
            ICommand qtyChkCmd = new Command(QuantityCheckTapped);
            // The tile label comes from the application resource dictionary, so it follows
            // whichever language resources are loaded.
            Application.Current.Resources.TryGetValue("QtyCheckText", out object qtyCheckText);
            AboutModel QtyChkData = new AboutModel()
            {
                FunctionName = qtyCheckText.ToString(),
                FunctionLogo = "Search.png",
                IsPending = false,
                PendingCount = 0,
                CountExceed99 = false,
                TappedCommand = qtyChkCmd
            };
            FunctionSource.Add(QtyChkData);
            #endregion
        }

        /// <summary>
        /// Fetches fresh counts and patches only tiles whose FunctionName is exactly "Receiving" or
        /// "Putaway"; other tiles keep their values. Each field uses the raw count, so 120 becomes
        /// PendingCount 99 with CountExceed99 true and IsPending true, and 0 gives PendingCount 0
        /// with IsPending false.
        /// </summary>
        public void UpdatePendingCount()
        {
            JsonOrderPendingCountResponse cnt = new JsonOrderPendingCountResponse();
            cnt = SyncService.GetPendingOrderCount();
            if (FunctionSource.Count > 0)
            {
                if (FunctionSource.FirstOrDefault(x => x.FunctionName == "Receiving") != null)
                {
                    FunctionSource.FirstOrDefault(x => x.FunctionName == "Receiving").PendingCount   = cnt.PendingReceivingCount > 99 ? 99 : cnt.PendingReceivingCount;
                    FunctionSource.FirstOrDefault(x => x.FunctionName == "Receiving").IsPending      = cnt.PendingReceivingCount > 0;
                    FunctionSource.FirstOrDefault(x => x.FunctionName == "Receiving").CountExceed99  = cnt.PendingReceivingCount > 99;
                }

                if (FunctionSource.FirstOrDefault(x => x.FunctionName == "Putaway") != null)
                {
                    FunctionSource.FirstOrDefault(x => x.FunctionName == "Putaway").PendingCount = cnt.PendingPutawayCount > 99 ? 99 : cnt.PendingPutawayCount;
                    FunctionSource.FirstOrDefault(x => x.FunctionName == "Putaway").IsPending = cnt.PendingPutawayCount > 0;
                    FunctionSource.FirstOrDefault(x => x.FunctionName == "Putaway").CountExceed99 = cnt.PendingPutawayCount > 99;
                }
            }
        }

        /// <summary>
        /// Builds a new Command on every read. Setting IsRefreshing to true and then straight back
        /// to false raises two change notifications, which ends a pull-to-refresh spinner bound to
        /// it without reloading anything.
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsRefreshing = true;
                    IsRefreshing = false;
                });
            }
        }

        /// <summary>
        /// Disables the view, then shows a popup with two choices: pair or unpair. The view is
        /// enabled again as soon as the popup has been pushed or the error shown, not when the user
        /// picks an option.
        /// </summary>
        async void PairingTapped()
        {
            _content.IsEnabled = false;
            try
            {
                SelectionSource.Clear();
                List<SelectionModel> Source = new List<SelectionModel>();

                #region "Pairing"
                // Each choice first closes every open popup, including the selection popup itself,
                // then records the mode in the global OpMode before opening OrderPage, which is
                // given that same mode.
                ICommand cmd = new Command(async () =>
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                        await PopupNavigation.Instance.PopAllAsync();

                    GlobalVariables.OpMode = OperationMode.Pairing;
                    await Application.Current.MainPage.Navigation.PushAsync(new OrderPage(GlobalVariables.OpMode, "Main"), false);
                });
                Source.Add(new SelectionModel()
                {
                    SelectionName = Application.Current.Resources["Pairing"] as string,
                    TappedCommand = cmd
                });

                // Reuses the local variable; the first command is already held by the first
                // SelectionModel, so replacing it here does not affect that entry.
                cmd = new Command(async () =>
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                        await PopupNavigation.Instance.PopAllAsync();

                    GlobalVariables.OpMode = OperationMode.UnPair;
                    await Application.Current.MainPage.Navigation.PushAsync(new OrderPage(GlobalVariables.OpMode, "Main"), false);
                });
                Source.Add(new SelectionModel()
                {
                    SelectionName = Application.Current.Resources["UnPair"] as string,
                    TappedCommand = cmd
                });
                SelectionPopupPage page = new SelectionPopupPage(Application.Current.Resources["PairingType"] as string, Source);
                await PopupNavigation.Instance.PushAsync(page);
                #endregion
            }
            catch (Exception ex)
            {
                // Clears any popups that were partly shown before the error popup goes up, so it
                // is not stacked on top of them.
                if (PopupNavigation.Instance.PopupStack.Any())
                    await PopupNavigation.Instance.PopAllAsync();

                ErrorPopupPage page = new ErrorPopupPage(ex.Message, showErrMsg: true);
                await PopupNavigation.Instance.PushAsync(page);
            }
            // Placed after the try/catch so the view is re-enabled on both the success and the
            // error path.
            _content.IsEnabled = true;
        }

        /// <summary>
        /// Same flow as PairingTapped but with the RFID pairing and unpairing modes. Each option is
        /// guarded by EnablePairing, so if that flag is off the popup opens with an empty list.
        /// </summary>
        async void RfidPairingTapped()
        {
            _content.IsEnabled = false;
            try
            {
                SelectionSource.Clear();
                List<SelectionModel> Source = new List<SelectionModel>();

                #region "Rfid Pairing"
                if (GlobalVariables.LoginAuth.EnablePairing)
                {
                    ICommand cmd = new Command(async () =>
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                            await PopupNavigation.Instance.PopAllAsync();

                        GlobalVariables.OpMode = OperationMode.RfidPairing;
                        await Application.Current.MainPage.Navigation.PushAsync(new OrderPage(GlobalVariables.OpMode, "Main"), false);
                    });
                    Source.Add(new SelectionModel()
                    {
                        SelectionName = Application.Current.Resources["RfidPairing"] as string,
                        TappedCommand = cmd
                    });
                }

                if (GlobalVariables.LoginAuth.EnablePairing)
                { 
                    ICommand cmd = new Command(async () =>
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                            await PopupNavigation.Instance.PopAllAsync();

                        GlobalVariables.OpMode = OperationMode.RfidUnPair;
                        await Application.Current.MainPage.Navigation.PushAsync(new OrderPage(GlobalVariables.OpMode, "Main"), false);
                    });
                    Source.Add(new SelectionModel()
                    {
                        SelectionName = Application.Current.Resources["RfidUnPair"] as string,
                        TappedCommand = cmd
                    });
                }
                SelectionPopupPage page = new SelectionPopupPage(Application.Current.Resources["PairingType"] as string, Source);
                await PopupNavigation.Instance.PushAsync(page);
                #endregion
            }
            catch (Exception ex)
            {
                if (PopupNavigation.Instance.PopupStack.Any())
                    await PopupNavigation.Instance.PopAllAsync();

                ErrorPopupPage page = new ErrorPopupPage(ex.Message, showErrMsg: true);
                await PopupNavigation.Instance.PushAsync(page);
            }
            _content.IsEnabled = true;
        }

        /// <summary>
        /// Sets the stock take mode and opens the quantity check page behind a loading dialog.
        /// Unlike the pairing taps, it does not disable the view while it runs.
        /// </summary>
        async void QuantityCheckTapped()
        {
            try
            {
                if (PopupNavigation.Instance.PopupStack.Any())
                    await PopupNavigation.Instance.PopAllAsync();

                GlobalVariables.OpMode = OperationMode.StockTake;
                Application.Current.Resources.TryGetValue("LoadingText", out object loadingText);
                // Disposing the dialog at the end of the using block closes the loading indicator
                // once the page push has completed or thrown.
                using (_Dialogs.Loading(loadingText.ToString()))
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new QuantityCheckPage(), false);
                }
            }
            catch (Exception ex)
            {
                if (PopupNavigation.Instance.PopupStack.Any())
                    await PopupNavigation.Instance.PopAllAsync();

                // The second argument is passed positionally here, while the other error popups in
                // this class pass true or name it showErrMsg.
                ErrorPopupPage page = new ErrorPopupPage(ex.Message, false);
                await PopupNavigation.Instance.PushAsync(page);
            }
        }

        /// <summary>
        /// Entry point for a lookup: a null or empty EpcNo shows "Search field is empty" instead of
        /// calling the service. Any exception from the search ends in an error popup.
        /// </summary>
        public async Task QueryTagAsync()
        {
            try
            {
                if (!string.IsNullOrEmpty(EpcNo))
                    await SearchItemLive(EpcNo);
                else
                {
                    var page = new ErrorPopupPage("Search field is empty", true);
                    await PopupNavigation.Instance.PushAsync(page);
                }
            }
            catch (Exception ex)
            {
                var page = new ErrorPopupPage(ex.Message, true);
                await PopupNavigation.Instance.PushAsync(page);
            }
        }

        /// <summary>
        /// Runs the service call on a worker thread while a "Searching..." dialog is shown, then
        /// fills the bound detail properties on the calling thread. An unsuccessful response leaves
        /// the earlier details and IsDetail as they were.
        /// </summary>
        private async Task SearchItemLive(string epc)
        {
            JsonSingleSerialResponse resp = new JsonSingleSerialResponse();
            try
            {
                using (_Dialogs.Loading("Searching..."))
                {
                    await Task.Run(async () =>
                    {
                        // The three false flags are passed unchanged to the service call; their
                        // meaning is not visible here.
                        resp = await SyncService.GetSerialDetails(epc, false, false, false);
                    });
                }

                if (resp.Success)
                {
                    IsDetail = true;
                    ItemSerial = resp.SerialNo;
                    // The image arrives as a Base64 string. The decoded bytes are captured once,
                    // and the stream factory opens a new MemoryStream over them on each call, so
                    // the image can be read more than once.
                    if (!string.IsNullOrEmpty(resp.SerialNo.Image))
                    {
                        byte[] bytes = Convert.FromBase64String(resp.SerialNo.Image);
                        Image = ImageSource.FromStream(() => { return new MemoryStream(bytes); });
                    }
                    else
                    {
                        // Without an image in the response, a bundled placeholder file name is
                        // shown, relying on the implicit string-to-ImageSource conversion.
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
                    // Formatted with the default ToString of the received date, so its text
                    // follows the device culture.
                    Date = resp.SerialNo.ReceivedDate.ToString();
                    Status = resp.SerialNo.Status;
                }
                else
                {
                    var page = new ErrorPopupPage("Scanned tag " + epc + " is not paired!",true);
                    await PopupNavigation.Instance.PushAsync(page);
                }
            }
            catch (Exception ex)
            {
                var page = new ErrorPopupPage(ex.Message, true);
                await PopupNavigation.Instance.PushAsync(page);
            }
        }

        /// <summary>
        /// Opens the rear camera. The photo is scaled so its longer side is at most 2000 pixels and
        /// saved at compression quality 50, not to the album. A null photo, as when the user
        /// cancels, ends the call quietly; otherwise a confirm popup runs Upload only if the user
        /// accepts.
        /// </summary>
        public async void TakePhoto()
        {
            try
            {
                var photo = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Rear,
                    Directory = "Xamarin",
                    Name = "SKU.png",
                    CustomPhotoSize = 50,
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.MaxWidthHeight,
                    MaxWidthHeight = 2000,
                    SaveToAlbum = false,
                    CompressionQuality = 50
                });
                if (photo != null)
                {
                    ConfirmPopupPage page = new ConfirmPopupPage(Application.Current.Resources["SubmitMessage"] as string, () =>
                    { Upload(photo); });
                    await PopupNavigation.Instance.PushAsync(page);
                }
            }
            catch (Exception)
            {
                ErrorPopupPage page = new ErrorPopupPage("Camera is not available",showErrMsg:true);
                await PopupNavigation.Instance.PushAsync(page);
            }

        }

        /// <summary>
        /// Encodes the photo stream to a Base64 string, keeps it in ImageStr, and sends it for the
        /// item master of the last looked-up serial on a worker thread. On success it shows the
        /// server message and swaps the displayed image for the photo; on failure it shows the
        /// server message as an error.
        /// </summary>
        private async void Upload(Plugin.Media.Abstractions.MediaFile photo)
        {
            ResponseMessage resp = new ResponseMessage();
            ImageStr = ImageHelper.Base64StreamToStr(photo.GetStream());
            using (_Dialogs.Loading("Uploading image..."))
            {
                await Task.Run(async () =>
                {
                    resp = await SyncService.UpdateSkuImage(ItemSerial.ItemMasterId, ImageStr);
                });
            }

            if (resp.Success)
            {
                // The factory asks the media file for a new stream on each call, so the image can
                // be reloaded after the upload consumed the earlier stream.
                Image = ImageSource.FromStream(() => { return photo.GetStream(); });
                SuccessPopupPage page = new SuccessPopupPage(resp.Message);
                await PopupNavigation.Instance.PushAsync(page);
            }
            else
            {
                ErrorPopupPage page = new ErrorPopupPage(resp.Message,true);
                await PopupNavigation.Instance.PushAsync(page);
            }
        }

        /// <summary>
        /// Hides the base event; the class lists INotifyPropertyChanged again, so bindings listen to
        /// this event, through which every setter in this class raises its change.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Declared with new, so calls from this class reach this method and raise this class's
        /// event. Code that calls the base class's OnPropertyChanged raises the base event instead,
        /// which bindings through this class's interface do not hear.
        /// </summary>
        protected new virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Like the properties below, the setter raises a change even when the new value equals the
        /// old one.
        /// </summary>
        public JsonSerial ItemSerial { get { return _itemSerial; } set { _itemSerial = value; OnPropertyChanged("ItemSerial"); } }

        public string EpcNo { get { return _epcNo; } set { _epcNo = value; OnPropertyChanged("EpcNo"); } }

        public string Serial { get { return _serial; } set { _serial = value; OnPropertyChanged("Serial"); } }

        public string ItemMaster { get { return _itemMaster; } set { _itemMaster = value; OnPropertyChanged("ItemMaster"); } }

        public string Description { get { return _description; } set { _description = value; OnPropertyChanged("Description"); } }

        public string Category { get { return _category; } set { _category = value; OnPropertyChanged("Category"); } }

        public string Size { get { return _size; } set { _size = value; OnPropertyChanged("Size"); } }

        public string Color { get { return _color; } set { _color = value; OnPropertyChanged("Color"); } }

        public string Location { get { return _location; } set { _location = value; OnPropertyChanged("Location"); } }

        public string OrderNo { get { return _orderno; } set { _orderno = value; OnPropertyChanged("OrderNo"); } }

        public string Date { get { return _date; } set { _date = value; OnPropertyChanged("Date"); } }

        public string Status { get { return _status; } set { _status = value; OnPropertyChanged("Status"); } }

        public decimal Qty { get { return _qty; } set { _qty = value; OnPropertyChanged("Qty"); } }

        /// <summary>
        /// Private auto-property used as the backing store for Image.
        /// </summary>
        ImageSource _image { get; set; }
        public ImageSource Image { get { return _image; } set { _image = value; OnPropertyChanged("Image"); } }

        public string ImageStr { get { return _imageStr; } set { _imageStr = value; OnPropertyChanged("ImageStr"); } }

        public bool IsDetail { get { return _isDetail; } set { _isDetail = value; OnPropertyChanged("IsDetail"); } }

        /// <summary>
        /// Get-only and set once in the constructor to the shared dialogs instance; used to show
        /// the loading indicators around service calls and page pushes.
        /// </summary>
        protected IUserDialogs _Dialogs { get; }

        /// <summary>
        /// The view passed to the constructor; only the pairing taps change its IsEnabled.
        /// </summary>
        View _content { get; set; }

        /// <summary>
        /// The menu tiles bound by the view; GenerateMenu replaces its contents and
        /// UpdatePendingCount edits items in place.
        /// </summary>
        public ObservableCollection<AboutModel> FunctionSource { get; set; }

        /// <summary>
        /// Cleared at the start of each pairing tap; the choices themselves go straight to the
        /// selection popup.
        /// </summary>
        public ObservableCollection<SelectionModel> SelectionSource { get; set; }

        public string FromPage { get { return fromPage; } set { fromPage = value; OnPropertyChanged("FromPage"); } }

        public bool IsRefreshing { get { return _isRefreshing; } set { _isRefreshing = value;OnPropertyChanged("IsRefreshing"); } }

        /// <summary>
        /// Set once in the constructor from the login location code and has no change notification,
        /// so later changes are not pushed to bindings.
        /// </summary>
        public string TargetWarehouse { get; set; }

        /// <summary>
        /// Holds the user name from the constructor in upper case; like TargetWarehouse it raises
        /// no change notification.
        /// </summary>
        public string Username { get; set; }
    }
}
