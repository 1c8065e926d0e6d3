using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Com.Zebra.Rfid.Api3;
using RenlaLor.Data;
using RenlaLor.Models;
using Xamarin.Forms;

namespace RenlaLor.ViewModels
{
    /// <summary>
    /// Base of the RFID view models. The reader models are shared by all pages; UpdateIn attaches
    /// the page in front to the reader's events and UpdateOut detaches it again.
    /// </summary>
    public class TC20BaseViewModel : INotifyPropertyChanged
    {
        public static ReaderModel rfidModel = ReaderModel.readerModel;
        public static C72Model rfidModelC => C72Model.ReaderModel;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsConnected => rfidModel.isConnected;

        public static bool isConnected => rfidModel.isConnected;

        /// <summary>The handheld the app runs on, which decides the reader the page drives.</summary>
        public DeviceModel DeviceModel => GlobalVariables.DeviceModel;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void UpdateIn()
        {
            rfidModel.TagRead += TagReadEvent;
            rfidModel.TriggerEvent += HHTriggerEvent;
            rfidModel.ReaderConnectionEvent += ReaderConnectionEvent;
            if (GlobalVariables.DeviceModel == DeviceModel.ChainwayC72)
            {
                rfidModelC.TagRead += TagReadEvent;
                rfidModelC.TriggerEvent += HHTriggerEvent;
                rfidModelC.ReaderConnectionEvent += ReaderConnectionEvent;
            }
        }

        public void UpdateOut()
        {
            rfidModel.TagRead -= TagReadEvent;
            rfidModel.TriggerEvent -= HHTriggerEvent;
            rfidModel.ReaderConnectionEvent -= ReaderConnectionEvent;
            if (GlobalVariables.DeviceModel == DeviceModel.ChainwayC72)
            {
                rfidModelC.TagRead -= TagReadEvent;
                rfidModelC.TriggerEvent -= HHTriggerEvent;
                rfidModelC.ReaderConnectionEvent -= ReaderConnectionEvent;
            }
        }

        /// <summary>
        /// A Bluetooth sled scans barcodes with its own trigger, so in barcode mode the page follows
        /// only the trigger.
        /// </summary>
        public void UpdateBarcodeIn()
        {
            rfidModel.TriggerEvent += HHTriggerEvent;
        }

        public void UpdateBarcodeOut()
        {
            rfidModel.TriggerEvent -= HHTriggerEvent;
        }

        /// <summary>
        /// Set by a page model whose tag reads go one by one to its serial search on the main
        /// thread, and whose trigger starts and stops inventory on the handheld's reader.
        /// </summary>
        protected Action<string> SearchRead;

        public virtual void TagReadEvent(TagData[] aryTags)
        {
            Search(aryTags.Select(x => x.TagID));
        }

        public virtual void TagReadEvent(TagDataC72[] aryTags)
        {
            Search(aryTags.Select(x => x.EPC));
        }

        private void Search(IEnumerable<string> tags)
        {
            if (SearchRead != null)
                foreach (var tag in tags)
                    Device.BeginInvokeOnMainThread(() => SearchRead(tag));
        }

        public virtual void HHTriggerEvent(bool pressed)
        {
            if (SearchRead == null)
                return;
            if (DeviceModel == DeviceModel.ZebraTC20)
            {
                if (pressed) rfidModel.PerformInventory(); else rfidModel.StopInventory();
            }
            else if (pressed) rfidModelC.PerformInventory();
            else rfidModelC.StopInventory();
        }

        public virtual void ReaderConnectionEvent(bool connection)
        {
            OnPropertyChanged("IsConnected");
        }
    }
}
