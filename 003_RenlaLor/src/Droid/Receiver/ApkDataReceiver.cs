/*
 * Takes the APK path from the broadcast's extra, wraps the file as a FileProvider content URI and
 * starts the system package installer on it.
 */
using Android.Content;
using AndroidX.Core.Content;

namespace RenlaLor.Droid.Receiver
{
    /// <summary>
    /// When a downloaded APK is announced, hands it to the package installer.
    /// </summary>
    public class ApkDataReceiver : BroadcastReceiver
    {
        public const string ApkExtra = "apk_path";

        public override void OnReceive(Context context, Intent intent)
        {
            var apk = new Java.IO.File(intent.GetStringExtra(ApkExtra));
            var uri = FileProvider.GetUriForFile(context, "com.garbevio.ANTZRetails.fileprovider", apk);
            // GrantReadUriPermission lets the installer open the content URI, which it could not
            // read otherwise.
            context.StartActivity(new Intent(Intent.ActionInstallPackage).SetDataAndType(uri, "application/vnd.android.package-archive").AddFlags(ActivityFlags.GrantReadUriPermission));
        }
    }
}
