// Stand-in for the handheld's keys and scanner engine: the trigger the person pulls and the barcodes the scanner decodes.
using Android.Content;
using Android.Views;
using Com.Zebra.Rfid.Api3;

namespace StandIn.Host
{
    public static class Hardware
    {
        private static bool _scanKeyDown;

        /// <summary>Presses the trigger, or releases it if it is held: the sled's trigger when a sled is connected, else the handheld's scan key.</summary>
        public static void PullTrigger()
        {
            var sled = RFIDReader.Active;
            if (sled != null)
            {
                sled.PullTrigger(!sled.TriggerPressed);
                return;
            }
            _scanKeyDown = !_scanKeyDown;
            var key = new KeyEvent(Keycode.SoftLeft);
            if (_scanKeyDown)
                AndroidHost.Activity.OnKeyDown(Keycode.SoftLeft, key);
            else
                AndroidHost.Activity.OnKeyUp(Keycode.SoftLeft, key);
        }

        /// <summary>The scanner engine broadcasts what it decoded.</summary>
        public static void Barcode(string code)
        {
            Android.App.Application.Context.SendBroadcast(new Intent("barcodescanner.RECVR").PutExtra("barcode_data", code).PutExtra("barcode_type", "CODE128"));
        }
    }
}
