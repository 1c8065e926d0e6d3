// Stand-in for the Chainway UHF SDK (Com.Rscja.Deviceapi): while an inventory runs, each tag in the RFID field is read once per round.
using System;
using System.Collections.Generic;
using System.Threading;
using StandIn.Devices;

namespace Com.Rscja.Deviceapi
{
    public class RFIDWithUHF : IDisposable
    {
        private static RFIDWithUHF _instance;
        private readonly Queue<FieldTag> _buffer = new Queue<FieldTag>();
        private bool _inventory;

        public static RFIDWithUHF Instance => _instance ?? (_instance = new RFIDWithUHF());

        public bool IsPowerOn { get; private set; }
        public int Power { get; private set; }

        public bool Init()
        {
            IsPowerOn = true;
            return true;
        }

        public bool Free()
        {
            IsPowerOn = false;
            _inventory = false;
            return true;
        }

        public void Dispose()
        {
            _instance = null;
        }

        public bool SetPower(int power)
        {
            if (!IsPowerOn || power < 5 || power > 30)
                return false;
            Power = power;
            return true;
        }

        public bool StartInventoryTag(int flagAnti, int initQ)
        {
            if (!IsPowerOn)
                return false;
            _inventory = true;
            return true;
        }

        public bool StopInventory()
        {
            _inventory = false;
            lock (_buffer)
                _buffer.Clear();
            return true;
        }

        /// <summary>The next read as {TID, UII, RSSI}; at the end of each pass over the field, null after a short wait.</summary>
        public string[] ReadTagFromBuffer()
        {
            lock (_buffer)
            {
                if (_inventory && _buffer.Count > 0)
                {
                    var tag = _buffer.Dequeue();
                    return new[] { "", "3000" + tag.Epc, (-30 - (100 - tag.Distance) / 2).ToString() };
                }
                if (_inventory)
                    foreach (var tag in RfidField.Tags)
                        _buffer.Enqueue(tag);
            }
            Thread.Sleep(50);
            return null;
        }

        /// <summary>Drops the 4 hex digits of protocol control in front of the EPC.</summary>
        public string ConvertUiiToEPC(string uii) => uii.Length > 4 ? uii.Substring(4) : "";
    }
}
