/*
 * Wraps one Zebra RFID reader in a single shared instance, so pages don't call the SDK directly. A
 * page lists devices, calls Connect, and then subscribes to TagRead, TriggerEvent and
 * ReaderConnectionEvent. The SDK calls back into EventReadNotify and EventStatusNotify, which turn
 * those callbacks into the events. The inventory, locate, power and beeper methods check
 * isConnected first, so they do nothing while no reader is attached. Power and beeper are read
 * from GlobalSettings and GlobalVariables at the time of each call, so they must be applied again
 * after those values change.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Com.Zebra.Rfid.Api3;
using RenlaLor.Data;
using RenlaLor.Helpers;

namespace RenlaLor.Models
{
    /// <summary>
    /// The Zebra RFID sled shared by every RFID page: connects a reader, runs inventory and locate,
    /// applies the power of the current operation and the beeper setting, and passes the reader's
    /// reads, trigger and connection changes on to the page in front.
    /// </summary>
    public class ReaderModel : IRfidEventsListener
    {
        /// <summary>
        /// Created when the type loads; every page reaches the same reader and the same event
        /// subscribers through it.
        /// </summary>
        public static readonly ReaderModel readerModel = new ReaderModel();

        /// <summary>
        /// Lists devices over the serial service transport, with no context passed, and lives as
        /// long as the model.
        /// </summary>
        private readonly Readers readers = new Readers(null, ENUM_TRANSPORT.ServiceSerial);
        /// <summary>
        /// Null when no reader is attached; Disconnect clears it and Connect replaces it.
        /// </summary>
        public RFIDReader rfidReader;

        internal delegate void TagReadHandler(TagData[] tags);
        internal event TagReadHandler TagRead;
        internal delegate void TriggerHandler(bool pressed);
        internal event TriggerHandler TriggerEvent;
        internal delegate void ConnectionHandler(bool connected);
        internal event ConnectionHandler ReaderConnectionEvent;

        /// <summary>
        /// False both when no reader has been chosen and when the chosen one reports that it has no
        /// link.
        /// </summary>
        public bool isConnected => rfidReader != null && rfidReader.IsConnected;

        public IList<ReaderDevice> GetAvailableReaders() => readers.GetAvailableRFIDReaderList();

        public string GetTransport() => readers.Transport.ToString();

        public void Connect(ReaderDevice device)
        {
            // Detaches any previous reader first, so its listener is removed and subscribers get
            // false before the true raised below.
            Disconnect();
            rfidReader = device.RFIDReader;
            rfidReader.Connect();
            // If Connect throws, this line and the rest don't run, so no listener is added and no
            // true event is raised.
            rfidReader.AddEventsListener(this);
            // Power and beeper both require isConnected to be true, so they must come after
            // Connect.
            ConfigureReaderPower();
            SetBeep();
            ReaderConnectionEvent?.Invoke(true);
        }

        public void Disconnect()
        {
            if (rfidReader == null)
                return;
            // Removing the listener before disconnecting stops read and status callbacks from
            // arriving for a reader that is going away.
            rfidReader.RemoveEventsListener(this);
            rfidReader.Disconnect();
            rfidReader = null;
            ReaderConnectionEvent?.Invoke(false);
        }

        public void PerformInventory()
        {
            if (isConnected)
                rfidReader.Actions.Inventory.Perform();
        }

        public void StopInventory()
        {
            if (isConnected)
                rfidReader.Actions.Inventory.Stop();
        }

        /// <summary>
        /// Pressed starts locating the tag whose EPC is tagPattern, released stops it.
        /// </summary>
        public void Locate(bool start, string tagPattern, string tagMask)
        {
            if (!isConnected)
                return;
            if (start)
                rfidReader.Actions.TagLocationing.Perform(tagPattern, tagMask, null);
            else
                rfidReader.Actions.TagLocationing.Stop();
        }

        /// <summary>
        /// Sets the antenna to the power saved for the current operation, grouped as the
        /// in-operation settings popup groups the modes; without maxPower, to the general
        /// operation power.
        /// </summary>
        public void ConfigureReaderPower(bool maxPower = true)
        {
            if (!isConnected)
                return;
            // Only antenna 1 is read and written; the whole config is fetched so fields other than
            // TransmitPower are written back unchanged.
            var config = rfidReader.Config.Antennas.GetAntennaRfConfig(1);
            // Example: with OpMode Picking, maxPower true selects PickingPower, while false
            // switches on OperationMode.Default, which has no case of its own and falls through to
            // OperationPower.
            switch (maxPower ? GlobalVariables.OpMode : OperationMode.Default)
            {
                case OperationMode.Receiving: case OperationMode.TransferReceiving: case OperationMode.Pairing:
                case OperationMode.TransferPairing: case OperationMode.FactoryReceiving: case OperationMode.ReturnReceiving:
                case OperationMode.OutletDoReceiving: case OperationMode.OutletPoReceiving: case OperationMode.OutletGiReceiving:
                case OperationMode.ReceivingAmend: case OperationMode.RfidPairing: case OperationMode.RfidUnPair:
                    config.TransmitPower = GlobalSettings.ReceivingPower;
                    break;
                case OperationMode.Putaway: case OperationMode.ReceivingPutaway: case OperationMode.TransferPutaway:
                case OperationMode.DiscrepancyPutaway:
                    config.TransmitPower = GlobalSettings.PutawayPower;
                    break;
                case OperationMode.Picking:
                    config.TransmitPower = GlobalSettings.PickingPower;
                    break;
                case OperationMode.Issuance: case OperationMode.TransferOutbound: case OperationMode.EcommerceOutbound:
                case OperationMode.STOCartonAmend: case OperationMode.ECOMMOrderAmend: case OperationMode.GICartonAmend:
                case OperationMode.GIOrderAmend: case OperationMode.RPOOrderAmend: case OperationMode.RDOOutbound:
                case OperationMode.RPOCartonAmend:
                    config.TransmitPower = GlobalSettings.IssuancePower;
                    break;
                case OperationMode.StockTake:
                    config.TransmitPower = GlobalSettings.StockCountPower;
                    break;
                default:
                    config.TransmitPower = GlobalSettings.OperationPower;
                    break;
            }
            rfidReader.Config.Antennas.SetAntennaRfConfig(1, config);
        }

        /// <summary>
        /// Runs the power change on a thread-pool thread with maxPower left at true, so the caller
        /// can await it without blocking.
        /// </summary>
        public Task ConfigurePowerAsync() => Task.Run(() => ConfigureReaderPower());

        public void SetBeep()
        {
            // ScanSound true gives a high beep; false gives a quiet beep rather than silence.
            if (isConnected)
                rfidReader.Config.BeeperVolume = GlobalSettings.ScanSound ? BEEPER_VOLUME.HIGH_BEEP : BEEPER_VOLUME.QUIET_BEEP;
        }

        public void EventReadNotify(RfidReadEvents e)
        {
            // The event argument is not used; tags are pulled from the reader, at most 100 per
            // callback, and the null-conditional covers a callback that arrives after Disconnect
            // has cleared the field.
            var tags = rfidReader?.Actions.GetReadTags(100);
            // Null or empty batches are dropped, so subscribers only receive real reads.
            if (tags != null && tags.Length > 0)
                TagRead?.Invoke(tags);
        }

        public void EventStatusNotify(RfidStatusEvents rfidStatusEvents)
        {
            // Every status event raises TriggerEvent; only a handheld trigger press reports true,
            // so a release and any other status report false.
            TriggerEvent?.Invoke(rfidStatusEvents.HandheldTriggerEvent == HANDHELD_TRIGGER_EVENT_TYPE.HANDHELD_TRIGGER_PRESSED);
        }
    }
}
