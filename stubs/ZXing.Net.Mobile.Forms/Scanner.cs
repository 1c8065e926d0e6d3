// Stand-in for ZXing.Net.Mobile: the scanner page and view report each code the camera stand-in sees while they are open.
using System;
using System.Windows.Input;
using StandIn.Devices;
using Xamarin.Forms;

namespace ZXing.Mobile
{
    public static class MobileBarcodeScanner
    {
        public static void Initialize(object application)
        {
        }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        public static void Init()
        {
        }
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerPage : ContentPage
    {
        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; } = true;

        private void Scanned(string code)
        {
            if (IsScanning)
                OnScanResult?.Invoke(new Result(code, null, null, BarcodeFormat.QR_CODE));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            StandIn.Devices.Camera.Seen += Scanned;
        }

        protected override void OnDisappearing()
        {
            StandIn.Devices.Camera.Seen -= Scanned;
            base.OnDisappearing();
        }
    }

    public class ZXingScannerView : View
    {
        public static readonly BindableProperty IsScanningProperty = BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false,
            propertyChanged: (b, o, n) => ((ZXingScannerView)b).Watch((bool)n));
        public static readonly BindableProperty IsAnalyzingProperty = BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ZXingScannerView), true);
        public static readonly BindableProperty ResultProperty = BindableProperty.Create(nameof(Result), typeof(Result), typeof(ZXingScannerView), null, BindingMode.TwoWay);
        public static readonly BindableProperty ScanResultCommandProperty = BindableProperty.Create(nameof(ScanResultCommand), typeof(ICommand), typeof(ZXingScannerView));

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get => (bool)GetValue(IsScanningProperty); set => SetValue(IsScanningProperty, value); }
        public bool IsAnalyzing { get => (bool)GetValue(IsAnalyzingProperty); set => SetValue(IsAnalyzingProperty, value); }
        public Result Result { get => (Result)GetValue(ResultProperty); set => SetValue(ResultProperty, value); }
        public ICommand ScanResultCommand { get => (ICommand)GetValue(ScanResultCommandProperty); set => SetValue(ScanResultCommandProperty, value); }

        private void Watch(bool scanning)
        {
            StandIn.Devices.Camera.Seen -= Scanned;
            if (scanning)
                StandIn.Devices.Camera.Seen += Scanned;
        }

        private void Scanned(string code)
        {
            if (!IsAnalyzing)
                return;
            // Every result from this stub's page or view claims QR_CODE and carries no raw bytes
            // or result points, whereas the library reports the format it actually decoded.
            var result = new Result(code, null, null, BarcodeFormat.QR_CODE);
            OnScanResult?.Invoke(result);
            Device.BeginInvokeOnMainThread(() =>
            {
                Result = result;
                if (ScanResultCommand?.CanExecute(result) == true)
                    ScanResultCommand.Execute(result);
            });
        }
    }

    public class ZXingDefaultOverlay : Grid
    {
        /// <summary>
        /// Only stored in this stub; nothing displays it, unlike the library's overlay, which shows
        /// it in a label.
        /// </summary>
        public string BottomText { get; set; }
    }
}
