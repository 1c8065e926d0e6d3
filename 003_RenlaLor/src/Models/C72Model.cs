/*
 * Wraps a UHF RFID reader SDK in one lazily created shared model that the app reaches through
 * ReaderModel. Construction connects the reader and turns the scan key's "TRUE"/"FALSE" messages
 * into TriggerEvent. PerformInventory starts an inventory and a background thread that drains the
 * SDK tag buffer into TagRead events. StopInventory, Disconnect and DeInit wind this down. The SDK
 * handle is static, so every instance works on the same reader. ReaderItem is a bindable row
 * describing one reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Com.Rscja.Deviceapi;
using RenlaLor.Services;


namespace RenlaLor.Models
{
    /// <summary>
    /// Each setter raises PropertyChanged with its own property name, so a list bound to these rows
    /// redraws a row when any shown value changes.
    /// </summary>
    public class ReaderItem : INotifyPropertyChanged
    {
        private string _deviceNumber;
        /// <summary>
        /// A plain field, so changing it raises no notification.
        /// </summary>
        internal int Index;
        private string _deviceModel;
        private string _deviceSerialNumber;
        private bool _isSelected;
        private Color _backgroundColor;


        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string DeviceNumber
        {
            get { return _deviceNumber; }
            set
            {
                _deviceNumber = value;
                OnPropertyChanged("DeviceNumber");
            }
        }

        public string DeviceModel
        {
            get { return _deviceModel; }
            set
            {
                _deviceModel = value;
                OnPropertyChanged("DeviceModel");
            }
        }

        public string DeviceSerialNumber
        {
            get { return _deviceSerialNumber; }
            set
            {
                _deviceSerialNumber = value;
                OnPropertyChanged("DeviceSerialNumber");
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public Color BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                _backgroundColor = value;
                OnPropertyChanged("BackgroundColor");
            }
        }
    }

    public class C72Model : Java.Lang.Object
    {
        /// <summary>
        /// Backing instance for ReaderModel; it stays null until the first get creates it.
        /// </summary>
        private static C72Model _C72Model;
        /// <summary>
        /// Connecting happens here, so the first read of ReaderModel already tries to open the
        /// reader. Every instance built also adds its own MessagingCenter subscription.
        /// </summary>
        public C72Model()
        {
            ConnectReader(0);
            // The C72's scan key reaches the app as MainActivity's keyboard messages.
            MessagingCenter.Subscribe<IKeyboardListener, string>(this, "KeyboardListener", (sender, args) => TriggerEvent?.Invoke(args == "TRUE"));
        }
        /// <summary>
        /// Shared by all instances. It is null until ConnectReader takes the SDK instance, and
        /// Disconnect sets it back to null so the next ConnectReader fetches it again.
        /// </summary>
        public static RFIDWithUHF uhfAPI;
        internal delegate void TagReadHandler(TagDataC72[] tags);
        internal event TagReadHandler TagRead;
        internal delegate void TriggerHandler(bool pressed);
        internal event TriggerHandler TriggerEvent;
        internal delegate void ConnectionHandler(bool connected);
        internal event ConnectionHandler ReaderConnectionEvent;
        internal delegate void ReaderAppearanceHandler(bool appeared);
        internal event ReaderAppearanceHandler ReaderAppearanceEvent;
        /// <summary>
        /// Set to true after an Init succeeds. isConnected below instead asks the SDK for power on
        /// each read, so the two can differ.
        /// </summary>
        public bool IsConnected { get; set; }
        public bool isConnected
        {
            get { return uhfAPI is object && uhfAPI.IsPowerOn; }
      }

      public static C72Model ReaderModel
        {
          get
          {
            if (_C72Model == null)
            {
                _C72Model = new C72Model();
            }

            return _C72Model;
          }
        }

        /// <summary>
        /// Kept in Application.Properties under "ReaderIndex", so it survives restarts. The getter
        /// returns 0 when the key has never been written. The setter starts the save without
        /// awaiting it.
        /// </summary>
        private int LastConnectedReaderIndex
        {
            get
            {
                int returnValue = 0;
                try
                {
                    returnValue = (int)Application.Current.Properties["ReaderIndex"];
                } catch (System.Collections.Generic.KeyNotFoundException)
                {
                    // ignored
                }
                return returnValue;
            }
            set
            {
                Application.Current.Properties["ReaderIndex"] = value;
                Application.Current.SavePropertiesAsync();
            }
        }

        public void ConnectReader(int index)
        {
            Console.WriteLine("ConnectReader" + index);
            // The SDK instance is fetched only when none is held. StopInventory ends any inventory
            // left running before, and an exception here is swallowed, so connecting continues
            // with whatever uhfAPI holds.
            if (uhfAPI == null)
            {
                try
                {
                    uhfAPI = RFIDWithUHF.Instance;
                    uhfAPI.StopInventory();
                }

                catch (Exception)
                {
                }
            }
            ConnectReaderSync(index);
        }

        /// <summary>
        /// Synchronized takes a lock on this instance, so two callers cannot run Init at the same
        /// time.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public void ConnectReaderSync(int index)
        {
            if (uhfAPI != null)
            {
                // Up to three Init attempts, with Free after the first two if they fail.
                for (int i = 1; i <= 3; i++)
                {
                    // Trace: on attempt 1 Init fails and Free runs, and the same happens on
                    // attempt 2. Attempt 3 calls Init without a Free after it. If that fails too,
                    // IsConnected keeps its earlier value.
                    if (i != 3)
                    {
                        if (!uhfAPI.Init())
                            uhfAPI.Free();
                        else
                        {
                            IsConnected = true;
                            break;
                        }
                    }
                    else if (uhfAPI.Init())
                    {
                        IsConnected = true;
                        break;
                    }
                }            
            }
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public void ConfigureReader()
        {
        }

      /// <summary>
      /// Power comes from GlobalSettings; the default true uses the stock-count power. It does
      /// nothing when the reader is off, and SDK errors are ignored.
      /// </summary>
      [MethodImplAttribute(MethodImplOptions.Synchronized)]
      public void ConfigureReaderPower(bool maxPower = true)
      {
          // This is the power check, so power is not set while the reader is off.
          if (isConnected)
          {
              try
              {
                  if (maxPower)
                      uhfAPI.SetPower(Helpers.GlobalSettings.StockCountPower);
                  else
                      uhfAPI.SetPower(Helpers.GlobalSettings.OperationPower);
              }
              catch
              {
              }
          }
      }

        /// <summary>
        /// Reads at most one tag from the SDK buffer. Element 1 is the UII, converted to an EPC,
        /// and element 2 is the RSSI. TagRead handlers run on a thread-pool thread, not the UI
        /// thread, so the caller does not wait for them.
        /// </summary>
        public void EventReadNotify(int count)
        {
            List<TagDataC72> myTags = new List<TagDataC72>();
            var datas = uhfAPI.ReadTagFromBuffer();
            if (datas != null)
            {
                TagDataC72 td = new TagDataC72();
                td.EPC = uhfAPI.ConvertUiiToEPC(datas[1]);
                td.RSSI = datas[2];
                td.Count = 1;
                myTags.Add(td);
            }
            if (myTags != null)
                System.Threading.ThreadPool.QueueUserWorkItem(o => { TagRead?.Invoke(myTags.ToArray()); });
        }
        private System.Threading.Thread ContReadThread;
        /// <summary>
        /// Any earlier read thread is aborted first, so only one loop drains the buffer at a time.
        /// </summary>
        private void ContinuousRead()
        {
            if (ContReadThread != null && ContReadThread.IsAlive)
            {
                ContReadThread.Abort();
            }

            ContReadThread = new System.Threading.Thread(() =>
            {
                // Polls the buffer with no pause for as long as loopFlag stays true. Each pass
                // queues one TagRead call with the tags of that pass.
                while (loopFlag)
                {
                    List<TagDataC72> myTags = new List<TagDataC72>();
                    var datas = uhfAPI.ReadTagFromBuffer();
                    if (datas != null)
                    {
                        TagDataC72 td = new TagDataC72();
                        td.EPC = uhfAPI.ConvertUiiToEPC(datas[1]);
                        td.RSSI = datas[2];
                        td.Count = 1;
                        myTags.Add(td);
                    }
                    if (myTags != null)
                        System.Threading.ThreadPool.QueueUserWorkItem(o => { TagRead?.Invoke(myTags.ToArray()); });
                }
            }
            );
            ContReadThread.Start();
        }

        /// <summary>
        /// True from a successful StartInventoryTag until StopInventory runs. PerformInventory
        /// checks it so that a second scan is refused.
        /// </summary>
        bool loopFlag;
        /// <summary>
        /// Returns false if a scan is already running, StartInventoryTag fails or the SDK throws.
        /// </summary>
        internal bool PerformInventory()
        {
            try
            {
                if (loopFlag)
                {
                    return false;
                }
                // Only a successful start sets loopFlag and launches the read thread. A false
                // result or an exception returns false with no thread running.
                if (uhfAPI.StartInventoryTag(0, 0))
                {
                    loopFlag = true;
                    ContinuousRead();
                    return true;
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// loopFlag is cleared and the SDK stopped before the read thread is aborted, so where
        /// Abort is not supported the thread still ends by its own flag.
        /// </summary>
        internal void StopInventory()
        {
            try
            {
                loopFlag = false;
                uhfAPI.StopInventory();
                if (ContReadThread != null && ContReadThread.IsAlive)
                {
                    ContReadThread.Abort();
                }
            }
            catch { }
        }

        /// <summary>
        /// Releases the reader in this order: the read thread, the inventory, Free, then Dispose.
        /// Listeners are then told connected: false, and uhfAPI is cleared. If any step throws,
        /// only the message is printed and uhfAPI stays set.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public void Disconnect()
        {
            Console.WriteLine("Disconnect" + uhfAPI?.IsPowerOn);
            if (uhfAPI != null)
            {
                try
                {
                    if (ContReadThread != null && ContReadThread.IsAlive)
                    {
                        ContReadThread.Abort();
                    }
                    uhfAPI.StopInventory();
                    uhfAPI.Free();
                    uhfAPI.Dispose();
                    if (ReaderConnectionEvent is object)
                        ReaderConnectionEvent(connected: false);
                    uhfAPI = null;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Does the same release as Disconnect, but takes no lock, raises no event and keeps
        /// uhfAPI. It needs uhfAPI to be set.
        /// </summary>
        public void DeInit()
        {
            if (ContReadThread != null && ContReadThread.IsAlive)
            {
                ContReadThread.Abort();
            }
            uhfAPI.StopInventory();
            uhfAPI.Free();
            uhfAPI.Dispose();
        }
    }

    /// <summary>
    /// One tag read. The reads in this class fill EPC, RSSI and Count (always 1), but not Tid.
    /// </summary>
    public class TagDataC72
    {
        public string Tid { get; set; }
        public string EPC { get; set; }
        public int Count { get; set; }
        public string RSSI { get; set; }
    }
}
