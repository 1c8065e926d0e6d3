// Stand-in for Plugin.Toasts: the notificator registered with DependencyService.
namespace Plugin.Toasts
{
    public class ToastNotification
    {
        public static void Init(Android.App.Activity activity)
        {
        }
    }
}
