/*
 * Keeps the activity passed to Init and asks Google Play services about it, so Init must run
 * before the check.
 */
using Android.App;
using Android.Gms.Common;

namespace RenlaLor.Droid
{
    /// <summary>
    /// Whether the device has Google Play services.
    /// </summary>
    public static class GoogleServices
    {
        private static Activity _activity;

        public static void Init(Activity activity)
        {
            _activity = activity;
        }

        public static bool IsGoogleServicesAvailable()
        {
            // Any result other than Success, such as a missing or outdated install, gives false.
            return GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(_activity) == ConnectionResult.Success;
        }
    }
}
