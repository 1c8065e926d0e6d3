namespace RenlaLor.Models
{
    /// <summary>
    /// AppConstants class
    /// DateCreated: 2020-06-18 02:49:55
    /// Summary: creates static references of predefined constant strings
    /// </summary>
    internal class AppConstants
    {
        public const string RFID = "RFID";

        /// <summary>
        /// Values include spaces and mixed case, so any code comparing against them must use this
        /// exact text.
        /// </summary>
        public const string SledScanner = "Sled Scanner";

        public const string TerminalScanner = "Terminal Scanner";

        public const string ScanNotification = "Scan Notification";

        public const string NoAction = "No Action";
    }
}
