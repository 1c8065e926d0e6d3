// Stand-in for Xamarin.Essentials (its netstandard build throws here): MainThread on the host's main loop.
using System;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action) => Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
    }
}
