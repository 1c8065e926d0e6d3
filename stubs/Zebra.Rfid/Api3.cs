// Stand-in for the Zebra RFID SDK (Com.Zebra.Rfid.Api3): one sled reader that reads the tags in the RFID field while an inventory or a locate runs, and reports its trigger (launcher `trigger`).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using StandIn.Devices;

namespace Com.Zebra.Rfid.Api3
{
    public enum ENUM_TRANSPORT
    {
        Bluetooth,
        ServiceSerial,
        ServiceUsb,
        All
    }

    public enum BEEPER_VOLUME
    {
        QUIET_BEEP,
        LOW_BEEP,
        MEDIUM_BEEP,
        HIGH_BEEP
    }

    public enum HANDHELD_TRIGGER_EVENT_TYPE
    {
        HANDHELD_TRIGGER_PRESSED,
        HANDHELD_TRIGGER_RELEASED
    }

    public class OperationFailureException : Exception
    {
        public OperationFailureException(string message) : base(message)
        {
        }
    }

    public class TagLocationInfo
    {
        public short RelativeDistance { get; internal set; }
    }

    public class TagData
    {
        public string TagID { get; internal set; }
        public short PeakRSSI { get; internal set; }
        public TagLocationInfo LocationInfo { get; internal set; }
    }

    public class RfidReadEvents : EventArgs
    {
    }

    public class RfidStatusEvents : EventArgs
    {
        public HANDHELD_TRIGGER_EVENT_TYPE HandheldTriggerEvent { get; internal set; }
    }

    public interface IRfidEventsListener
    {
        void EventReadNotify(RfidReadEvents e);
        void EventStatusNotify(RfidStatusEvents rfidStatusEvents);
    }

    public class AntennaRfConfig
    {
        /// <summary>Transmit power in dBm.</summary>
        public int TransmitPower { get; set; }
    }

    public class Antennas
    {
        private readonly AntennaRfConfig _config = new AntennaRfConfig { TransmitPower = 30 };

        /// <summary>
        /// The antenna id is ignored in this stub, so every antenna shares one power setting.
        /// </summary>
        public AntennaRfConfig GetAntennaRfConfig(int antennaId) => new AntennaRfConfig { TransmitPower = _config.TransmitPower };

        public void SetAntennaRfConfig(int antennaId, AntennaRfConfig config)
        {
            if (config.TransmitPower < 0 || config.TransmitPower > 30)
                throw new OperationFailureException("Transmit power out of range");
            _config.TransmitPower = config.TransmitPower;
        }
    }

    public class Config
    {
        public Antennas Antennas { get; } = new Antennas();
        public BEEPER_VOLUME BeeperVolume { get; set; } = BEEPER_VOLUME.HIGH_BEEP;
    }

    public class Actions
    {
        private readonly RFIDReader _reader;

        internal Actions(RFIDReader reader)
        {
            _reader = reader;
            Inventory = new Inventory(reader);
            TagLocationing = new TagLocationing(reader);
        }

        public Inventory Inventory { get; }
        public TagLocationing TagLocationing { get; }

        /// <summary>Takes up to count reads from the reader's buffer.</summary>
        public TagData[] GetReadTags(int count) => _reader.TakeReads(count);
    }

    public class Inventory
    {
        private readonly RFIDReader _reader;

        internal Inventory(RFIDReader reader)
        {
            _reader = reader;
        }

        public void Perform() => _reader.Start(null);

        public void Stop() => _reader.Stop();
    }

    public class TagLocationing
    {
        private readonly RFIDReader _reader;

        internal TagLocationing(RFIDReader reader)
        {
            _reader = reader;
        }

        /// <summary>
        /// This stub ignores the mask and antenna info and locates only a tag whose whole EPC
        /// equals the pattern, ignoring case.
        /// </summary>
        public void Perform(string tagPattern, string tagMask, object antennaInfo) => _reader.Start(tagPattern ?? "");

        public void Stop() => _reader.Stop();
    }

    public class RFIDReader
    {
        private readonly List<IRfidEventsListener> _listeners = new List<IRfidEventsListener>();
        private readonly Queue<TagData> _buffer = new Queue<TagData>();
        private Timer _rounds;
        private string _locate;
        private bool _triggerPressed;

        internal RFIDReader()
        {
            Actions = new Actions(this);
        }

        /// <summary>The sled in use, whose trigger the person pulls.</summary>
        public static RFIDReader Active { get; private set; }

        public bool IsConnected { get; private set; }
        public Config Config { get; } = new Config();
        public Actions Actions { get; }

        /// <summary>
        /// Never fails in this stub, because no device is contacted.
        /// </summary>
        public void Connect()
        {
            IsConnected = true;
            Active = this;
        }

        public void Disconnect()
        {
            Stop();
            IsConnected = false;
            if (Active == this)
                Active = null;
        }

        public void AddEventsListener(IRfidEventsListener listener)
        {
            lock (_listeners)
                if (!_listeners.Contains(listener))
                    _listeners.Add(listener);
        }

        public void RemoveEventsListener(IRfidEventsListener listener)
        {
            lock (_listeners)
                _listeners.Remove(listener);
        }

        private IRfidEventsListener[] Listeners()
        {
            lock (_listeners)
                return _listeners.ToArray();
        }

        internal void Start(string locate)
        {
            if (!IsConnected)
                throw new OperationFailureException("Reader is not connected");
            Stop();
            _locate = locate;
            _rounds = new Timer(_ => Round(), null, 0, 200);
        }

        internal void Stop()
        {
            _rounds?.Dispose();
            _rounds = null;
        }

        /// <summary>One read round: every tag in the field (or the located one) is read once.</summary>
        private void Round()
        {
            var tags = RfidField.Tags.Where(t => _locate == null || string.Equals(t.Epc, _locate, StringComparison.OrdinalIgnoreCase)).ToList();
            if (tags.Count == 0)
                return;
            // The RSSI is computed from the field tag's distance rather than measured: distance
            // 100 gives -30, and distance 40 gives -30 - 60/2 = -60. The location's relative
            // distance is the field distance as it stands.
            lock (_buffer)
                foreach (var tag in tags)
                    _buffer.Enqueue(new TagData
                    {
                        TagID = tag.Epc,
                        PeakRSSI = (short)(-30 - (100 - tag.Distance) / 2),
                        LocationInfo = _locate == null ? null : new TagLocationInfo { RelativeDistance = (short)tag.Distance }
                    });
            foreach (var listener in Listeners())
                listener.EventReadNotify(new RfidReadEvents());
        }

        internal TagData[] TakeReads(int count)
        {
            lock (_buffer)
            {
                var reads = new List<TagData>();
                while (reads.Count < count && _buffer.Count > 0)
                    reads.Add(_buffer.Dequeue());
                return reads.ToArray();
            }
        }

        /// <summary>The person presses or releases the handheld trigger.</summary>
        public void PullTrigger(bool pressed)
        {
            _triggerPressed = pressed;
            var e = new RfidStatusEvents
            {
                HandheldTriggerEvent = pressed ? HANDHELD_TRIGGER_EVENT_TYPE.HANDHELD_TRIGGER_PRESSED : HANDHELD_TRIGGER_EVENT_TYPE.HANDHELD_TRIGGER_RELEASED
            };
            foreach (var listener in Listeners())
                listener.EventStatusNotify(e);
        }

        public bool TriggerPressed => _triggerPressed;
    }

    public class ReaderDevice
    {
        internal ReaderDevice(string name, string serial)
        {
            Name = name;
            Serial = serial;
            RFIDReader = new RFIDReader();
        }

        public string Name { get; }
        public string Serial { get; }
        public RFIDReader RFIDReader { get; }
    }

    public class Readers
    {
        /// <summary>The sled attached to the handheld; the stand-in has one.</summary>
        private static readonly List<ReaderDevice> Attached = new List<ReaderDevice> { new ReaderDevice("RFD2000", "S2000") };

        /// <summary>
        /// The context and transport are only stored in this stub, and the reader list is the same
        /// fixed sled whatever they are.
        /// </summary>
        public Readers(object context, ENUM_TRANSPORT transport)
        {
            Transport = transport;
        }

        public ENUM_TRANSPORT Transport { get; }

        public IList<ReaderDevice> GetAvailableRFIDReaderList() => Attached.ToList();

        public void Dispose()
        {
        }
    }
}
