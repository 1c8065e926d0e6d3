using System;
using System.IO;
using Xamarin.Forms;

namespace RenlaLor.AppUpdater
{
    /// <summary>
    /// Where a new APK is downloaded to, and handing it to the system to install.
    /// </summary>
    public class AppUpdateHelper
    {
        /// <summary>
        /// The app's download folder; MainActivity sets it at start-up.
        /// </summary>
        public static string ApkPath { get; set; }

        public string GetLocalDownloadPathFromUrl(string url)
        {
            return Path.Combine(ApkPath, Path.GetFileName(new Uri(url).LocalPath));
        }

        public void OpenApk(string path)
        {
            Device.OpenUri(new Uri(path));
        }
    }
}
