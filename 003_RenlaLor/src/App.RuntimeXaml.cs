/*
 * Loads App's XAML markup into the running instance at runtime; also holds one shared Stopwatch.
 */
using System.Diagnostics;
using Xamarin.Forms;


namespace RenlaLor
{
    public partial class App : Application
    {
        private static Stopwatch stopWatch = new Stopwatch();

        private void __InitComponentRuntime() {
            // Reads the XAML tied to the App type and applies it to this existing object.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml<App>(this, typeof(App));
        }
    }
}
