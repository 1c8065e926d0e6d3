/*
 * Drives a barcode-scan screen whose behaviour depends on the global operation mode. In the
 * putaway modes it joins the rack and level entries into a location code and asks the sync service
 * for that bin. In palletize and merge modes it looks up the scanned serial and accepts it only if
 * it has the same item master code as the constructor's serial list and is not already in that
 * list. An accepted scan appears in Serial, and also in BinId for a location, and ShowBtn turns on
 * for the bound view; failures are shown as alerts, not thrown.
 */
using Acr.UserDialogs;
using JsonDataClass;
using RenlaLor.Data;
using RenlaLor.Models;
using RenlaLor.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.ComponentModel;
using Xamarin.Forms.Xaml;
using RenlaLor.Helpers;
using System.Runtime.CompilerServices;

namespace RenlaLor.ViewModels
{
    public partial class BarcodeScanViewModel: INotifyPropertyChanged
    {
        protected IUserDialogs _Dialogs { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Leaves SerialList and the master code unset, so a view model built here suits only the
        /// putaway branch of SearchSerial, which reads neither.
        /// </summary>
        public BarcodeScanViewModel()
        {
            _Dialogs = UserDialogs.Instance;
            IsPutaway = true;
            IsNotPutaway = false;
        }

        public BarcodeScanViewModel(List<string> locationList)
        {
            LocationList = locationList;
            _Dialogs = UserDialogs.Instance;
            IsPutaway = true;
            IsNotPutaway = false;
        }

        /// <summary>
        /// The list must hold at least one entry, because the first entry's item master code
        /// becomes the code every later scan must match.
        /// </summary>
        public BarcodeScanViewModel(List<JsonItemSerial> serialList)
        {
            _Dialogs = UserDialogs.Instance;
            _masterCode = serialList.FirstOrDefault().ItemMasterCode;
            SerialList = serialList;

            IsNotPutaway = true;
            IsPutaway = false;
        }

        /// <summary>
        /// The barcode argument is read only in the palletize and merge branches; putaway builds
        /// its code from RackSerial and LevelSerial. Being async void it cannot be awaited, so any
        /// exception is caught here and shown as an alert.
        /// </summary>
        public async void SearchSerial(string barcode = null)
        {
            try
            {
                if (GlobalVariables.OpMode == OperationMode.Putaway || GlobalVariables.OpMode== OperationMode.ReceivingPutaway ||
                    GlobalVariables.OpMode == OperationMode.TransferPutaway || GlobalVariables.OpMode == OperationMode.DiscrepancyPutaway)
                {
                    JsonItemLocationResponse resp = new JsonItemLocationResponse();

                    // For example, rack " A1 " and level "03" give "A1-03".
                    string location = RackSerial.Trim() + "-" + LevelSerial.Trim();

                    // The lookup runs on a worker thread under a loading dialog that is disposed
                    // when the call ends; awaiting Task.Run makes sure resp holds the reply before
                    // it is read below.
                    await Task.Run(async () =>
                    {
                        using (_Dialogs.Loading("Searching bin location...")) 
                        { 
                            resp = await SyncService.GetBinLocationByLoc(location); 
                        }
                    });

                    if (resp.Success)
                    {
                        Serial = location;
                        BinId = resp.Location.BinId;
                        ShowBtn = true;
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", resp.Message, "OK");
                        // Cleared after the alert is dismissed, so the next attempt starts from
                        // empty rack and level entries.
                        RackSerial = string.Empty;
                        LevelSerial = string.Empty;
                    }
                }
                else if (GlobalVariables.OpMode == OperationMode.Palletize)
                {
                    JsonItemSerialResponse resp = new JsonItemSerialResponse();

                    await Task.Run(async () =>
                    {
                        using (_Dialogs.Loading("Searching pallet serial...")) 
                        { 
                            // Differs from the merge lookup only in the second argument, true here
                            // and false there, and in the dialog text.
                            resp = await SyncService.GetSerialByLoc(barcode, true, true, false, true, false);
                        }
                    });

                    if (resp.Success)
                    {
                        // A scan with the right master code that is already in SerialList is
                        // refused with the duplicate message.
                        if (_masterCode.Equals(resp.SerialNo.ItemMasterCode) && !SerialList.Any(x => x.SerialNo == barcode))
                        {
                            Serial = barcode;
                            ShowBtn = true;
                        }
                        else
                        {
                            // A master code mismatch is reported first, even when the serial is
                            // also a duplicate.
                            if (!_masterCode.Equals(resp.SerialNo.ItemMasterCode))
                                await Application.Current.MainPage.DisplayAlert("Error", "Scanned serials item master code doesn't match merge serial item code", "OK");
                            else
                                await Application.Current.MainPage.DisplayAlert("Error", "Merge serial found in scanned serials", "OK");
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", resp.Message, "OK");
                    }
                }
                else if (GlobalVariables.OpMode == OperationMode.Merge)
                {
                    JsonItemSerialResponse resp = new JsonItemSerialResponse();

                    await Task.Run(async () =>
                    {
                        using (_Dialogs.Loading("Searching package serial...")) 
                        { 
                            resp = await SyncService.GetSerialByLoc(barcode, false, true, false, true, false); 
                        }
                    });

                    if (resp.Success)
                    {
                        if (_masterCode.Equals(resp.SerialNo.ItemMasterCode) && !SerialList.Any(x => x.SerialNo == barcode))
                        {
                            Serial = barcode;
                            ShowBtn = true;
                        }
                        else
                        {
                            if (!_masterCode.Equals(resp.SerialNo.ItemMasterCode))
                                await Application.Current.MainPage.DisplayAlert("Error", "Scanned serials item master code doesn't match merge serial item code", "OK");
                            else
                                await Application.Current.MainPage.DisplayAlert("Error", "Merge serial found in scanned serials", "OK");
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", resp.Message, "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches lookup failures and any exception raised while building the location or
                // comparing codes.
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
        }

    }

    public partial class BarcodeScanViewModel
    {
        /// <summary>
        /// Serials given to the constructor; a scan equal to one of their SerialNo values is
        /// refused.
        /// </summary>
        private List<JsonItemSerial> SerialList { get; set; }

        private bool _showBtn { get; set; }
        /// <summary>
        /// Raises PropertyChanged so the view can show its button; the code in this class only ever
        /// sets it to true.
        /// </summary>
        public bool ShowBtn
        {
            get
            {
                return _showBtn;
            }
            set
            {
                _showBtn = value;
                OnPropertyChanged(nameof(ShowBtn));
            }
        }

        /// <summary>
        /// IsPutaway and IsNotPutaway are set only in the constructors, always as opposites, and
        /// raise no change notification.
        /// </summary>
        public bool IsPutaway { get; set; }


        public bool IsNotPutaway { get; set; }

        private string _serial { get; set; }
        public string Serial
        {
            get
            {
                return _serial;
            }
            set
            {
                _serial = value;
                OnPropertyChanged(nameof(Serial));
            }
        }


        /// <summary>
        /// Bin of the last accepted location; unlike Serial it raises no change notification.
        /// </summary>
        public int BinId { get; set; }

        private string _rackSerial { get; set; }
        public string RackSerial
        {
            get
            {
                return _rackSerial;
            }
            set
            {
                _rackSerial = value;
                OnPropertyChanged(nameof(RackSerial));
            }
        }

        private string _levelSerial { get; set; }
        public string LevelSerial
        {
            get
            {
                return _levelSerial;
            }
            set
            {
                _levelSerial = value;
                OnPropertyChanged(nameof(LevelSerial));
            }
        }

        public List<string> LocationList { get; set; }


        /// <summary>
        /// Compared with string Equals, which is exact and case-sensitive.
        /// </summary>
        private string _masterCode { get; set; }
    }

    public partial class BarcodeScanViewModel
    {

        /// <summary>
        /// CallerMemberName supplies the caller's name when no argument is passed; the setters pass
        /// nameof explicitly, which gives the same name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
