using System;
using RenlaLor.Models;

namespace RenlaLor.Services
{
    /// <summary>
    /// The handheld's built-in barcode scanner; MainActivity registers the platform's one.
    /// </summary>
    public interface IScanner
    {
        event EventHandler<StatusEventArgs> OnScanDataCollected;
        event EventHandler<string> OnStatusChanged;
        void Enable();
        void Disable();
        void SetConfig(ZebraScannerConfig config);
    }

    /// <summary>
    /// Symbologies the scanner decodes besides its defaults.
    /// </summary>
    public class ZebraScannerConfig
    {
        public bool IsUPCE0 { get; set; }
        public bool IsUPCE1 { get; set; }
    }
}
