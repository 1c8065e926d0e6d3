/*
 * Turns broadcasts from the built-in scanner into OnScanDataCollected events. Enable registers one
 * CipherDataReceiver for MainActivity.IntentAction, the receiver calls Scanned with each barcode
 * and its type, and Disable unregisters the receiver. Each switch also raises OnStatusChanged with
 * the text Enabled or Disabled.
 */
using System;
using Android.App;
using Android.Content;
using RenlaLor.Droid.Receiver;
using RenlaLor.Models;
using RenlaLor.Services;

namespace RenlaLor.Droid
{
    /// <summary>
    /// The handheld's built-in scanner, which sends each decoded barcode as a broadcast; enabling
    /// it registers the receiver for those broadcasts.
    /// </summary>
    public class Scanner_Android : IScanner
    {
        private readonly CipherDataReceiver _receiver;

        public event EventHandler<StatusEventArgs> OnScanDataCollected;
        public event EventHandler<string> OnStatusChanged;

        /// <summary>
        /// Only stored; nothing in this class reads Config back.
        /// </summary>
        public ZebraScannerConfig Config { get; private set; } = new ZebraScannerConfig();

        public Scanner_Android()
        {
            _receiver = new CipherDataReceiver(this);
        }

        public void Enable()
        {
            Application.Context.RegisterReceiver(_receiver, new IntentFilter(MainActivity.IntentAction));
            OnStatusChanged?.Invoke(this, "Enabled");
        }

        public void Disable()
        {
            // Android throws if the receiver is not registered, so Disable must follow an Enable.
            Application.Context.UnregisterReceiver(_receiver);
            OnStatusChanged?.Invoke(this, "Disabled");
        }

        public void SetConfig(ZebraScannerConfig config)
        {
            Config = config;
        }

        internal void Scanned(string data, string type)
        {
            OnScanDataCollected?.Invoke(this, new StatusEventArgs(data, type));
        }
    }
}
