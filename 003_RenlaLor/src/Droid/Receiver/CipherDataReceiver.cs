using Android.Content;

namespace RenlaLor.Droid.Receiver
{
    /// <summary>
    /// Receives the scanner's barcode broadcasts and hands each barcode to the scanner service.
    /// </summary>
    public class CipherDataReceiver : BroadcastReceiver
    {
        public const string DataExtra = "barcode_data";
        public const string TypeExtra = "barcode_type";

        private readonly Scanner_Android _scanner;

        public CipherDataReceiver(Scanner_Android scanner)
        {
            _scanner = scanner;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action == MainActivity.IntentAction)
            {
                _scanner.Scanned(intent.GetStringExtra(DataExtra), intent.GetStringExtra(TypeExtra));
            }
        }
    }
}
