// Stand-in for Plugin.CurrentActivity: remembers the activity in front.
namespace Plugin.CurrentActivity
{
    public class CurrentActivityImplementation
    {
        public Android.App.Activity Activity { get; private set; }

        /// <summary>
        /// Keeps only the activity given; the plugin also follows later activities through
        /// lifecycle callbacks.
        /// </summary>
        public void Init(Android.App.Activity activity, Android.OS.Bundle bundle) => Activity = activity;
    }

    public static class CrossCurrentActivity
    {
        public static CurrentActivityImplementation Current { get; } = new CurrentActivityImplementation();
    }
}
