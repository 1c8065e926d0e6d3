// Stand-in for Mono.Android: the Activity lifecycle, window, resources and intents MainActivity uses, without a device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Android.OS
{
    public class Bundle
    {
    }

    public static class Environment
    {
        public static string DirectoryPictures = "Pictures";

        /// <summary>
        /// Android returns the device's shared storage root here; this stub gives an sdcard folder
        /// under this machine's personal folder instead.
        /// </summary>
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "sdcard"));

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(Path.Combine(ExternalStorageDirectory.AbsolutePath, type));
    }
}

namespace Java.IO
{
    public class IOException : Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }

    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            // Path.GetFullPath resolves relative parts such as .. here, which java.io.File's
            // getAbsolutePath leaves in the path.
            AbsolutePath = Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }

        public override string ToString() => AbsolutePath;
    }
}

namespace Android.Util
{
    public enum DisplayMetricsDensity
    {
        Default = 160
    }

    public class DisplayMetrics
    {
        public static int DensityDeviceStable => 160;
        public float Density { get; set; } = 1;
        public float ScaledDensity { get; set; } = 1;
        public DisplayMetricsDensity DensityDpi { get; set; } = DisplayMetricsDensity.Default;

        public void SetTo(DisplayMetrics other)
        {
            Density = other.Density;
            ScaledDensity = other.ScaledDensity;
            DensityDpi = other.DensityDpi;
        }
    }
}

namespace Android.Content.Res
{
    public class Configuration
    {
        public float FontScale { get; set; } = 1;
        public int DensityDpi { get; set; } = 160;
    }

    public class Resources
    {
        public Configuration Configuration { get; } = new Configuration();
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
        UiMode = 0x200
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public class PackageInfo
    {
        public string VersionName { get; internal set; }
    }

    /// <summary>Reads the installed package from the AndroidManifest.xml shipped beside the app.</summary>
    public class PackageManager
    {
        internal System.Xml.Linq.XDocument Manifest =>
            System.Xml.Linq.XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));

        /// <summary>
        /// Both arguments are ignored, so any package name gives the manifest's versionName, where
        /// Android throws NameNotFoundException for a package that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            System.Xml.Linq.XNamespace android = "http://schemas.android.com/apk/res/android";
            return new PackageInfo { VersionName = Manifest.Root.Attribute(android + "versionName")?.Value };
        }
    }

    public enum LaunchMode
    {
        Multiple,
        SingleTop,
        SingleTask,
        SingleInstance
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        private static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> Receivers = new List<(BroadcastReceiver, IntentFilter)>();

        public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();
        public Android.Content.PM.PackageManager PackageManager { get; } = new Android.Content.PM.PackageManager();
        public string PackageName => PackageManager.Manifest.Root.Attribute("package")?.Value;

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Receivers)
                Receivers.Add((receiver, filter));
            return null;
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Receivers)
                Receivers.RemoveAll(r => r.Receiver == receiver);
        }

        /// <summary>Delivers the intent to every receiver registered for its action.</summary>
        public void SendBroadcast(Intent intent)
        {
            (BroadcastReceiver Receiver, IntentFilter Filter)[] receivers;
            // Receivers run synchronously here, on the caller's thread, before SendBroadcast
            // returns, and a filter matches on one action only; Android delivers broadcasts
            // asynchronously on the main thread.
            lock (Receivers)
                receivers = Receivers.ToArray();
            foreach (var r in receivers)
                if (r.Filter.Action == intent.Action)
                    r.Receiver.OnReceive(this, intent);
        }

        public virtual Context ApplicationContext => this;

        /// <summary>
        /// The configuration is ignored and the same context comes back, so a font scale or density
        /// set in it has no effect; Android returns a new context built from it.
        /// </summary>
        public Context CreateConfigurationContext(Android.Content.Res.Configuration config) => this;

        public Java.IO.File GetExternalFilesDir(string type) =>
            new Java.IO.File(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "files", type ?? ""));

        /// <summary>What the app asked the system to start, newest last (an APK install, say).</summary>
        public static readonly List<Intent> Started = new List<Intent>();

        /// <summary>
        /// Only records the intent and launches nothing, unlike Android, which starts the activity.
        /// </summary>
        public void StartActivity(Intent intent) => Started.Add(intent);
    }

    public class Intent
    {
        public const string ActionInstallPackage = "android.intent.action.INSTALL_PACKAGE";

        public Intent(string action)
        {
            Action = action;
        }

        private readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

        public string Action { get; }
        public Android.Net.Uri Data { get; private set; }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, Java.Lang.Object value)
        {
            _extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => _extras.TryGetValue(name, out var value) ? value as string : null;

        public Java.Lang.Object GetParcelableExtra(string name) => _extras.TryGetValue(name, out var value) ? value as Java.Lang.Object : null;
        public string Type { get; private set; }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1
    }

    public class IntentFilter
    {
        public IntentFilter(string action)
        {
            Action = action;
        }

        public string Action { get; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }
}

namespace Android.Net
{
    public class Uri
    {
        public Uri(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public override string ToString() => Path;
    }
}

namespace AndroidX.Core.Content
{
    public static class FileProvider
    {
        /// <summary>
        /// The absolute path is appended as it stands, with no check against the provider's
        /// configured roots; Android maps the file through those roots and throws for a file
        /// outside them.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file) =>
            new Android.Net.Uri("content://" + authority + "/" + file.AbsolutePath);
    }
}

namespace Android.Views
{
    public enum WindowFeatures
    {
        ActionBar = 8
    }

    [Flags]
    public enum WindowManagerFlags
    {
        ForceNotFullscreen = 0x800,
        Fullscreen = 0x400
    }

    public enum Keycode
    {
        W = 51,
        X = 52,
        SoftLeft = 1
    }

    public class KeyEvent
    {
        public KeyEvent(Keycode keyCode)
        {
            KeyCode = keyCode;
        }

        public Keycode KeyCode { get; }
    }

    public class Window
    {
        public WindowManagerFlags Flags { get; private set; }

        /// <summary>
        /// Always true here; Android throws if a feature is requested after content has been set.
        /// </summary>
        public bool RequestFeature(WindowFeatures feature) => true;

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
    }

    public class Display
    {
        /// <summary>
        /// Empty here, so the metrics passed in keep their values; Android fills them from the
        /// display.
        /// </summary>
        public void GetMetrics(Android.Util.DisplayMetrics metrics)
        {
        }
    }

    public class WindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public string Icon { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public string Theme { get; set; }
    }

    public class Application : Android.Content.Context
    {
        public static Android.Content.Context Context { get; } = new Application();
    }

    public class Activity : Android.Content.Context
    {
        public Android.Views.Window Window { get; } = new Android.Views.Window();
        public Android.Views.WindowManager WindowManager { get; } = new Android.Views.WindowManager();
        public Android.Content.Context BaseContext => this;
        public Application Application { get; } = (Application)Application.Context;
        public bool IsFinishing { get; private set; }

        /// <summary>
        /// Empty here, so the theme is not applied.
        /// </summary>
        public void SetTheme(int resId)
        {
        }

        public void Finish() => IsFinishing = true;

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual bool OnKeyDown(Android.Views.Keycode keyCode, Android.Views.KeyEvent e) => false;

        public virtual bool OnKeyUp(Android.Views.Keycode keyCode, Android.Views.KeyEvent e) => false;

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }

        /// <summary>What the system does to start the activity: create it, then bring it to the front.</summary>
        internal void PerformCreate(Android.OS.Bundle bundle) => OnCreate(bundle);

        internal void PerformResume() => OnResume();

        internal void PerformPause() => OnPause();
    }

    public class AlertDialog
    {
        public class Builder
        {
            private string _title, _message, _positive, _negative;
            private EventHandler<EventArgs> _onPositive, _onNegative;

            public Builder(Android.Content.Context context)
            {
            }

            public Builder SetTitle(string title) { _title = title; return this; }
            public Builder SetMessage(string message) { _message = message; return this; }
            public Builder SetPositiveButton(string text, EventHandler<EventArgs> handler) { _positive = text; _onPositive = handler; return this; }
            public Builder SetNegativeButton(string text, EventHandler<EventArgs> handler) { _negative = text; _onNegative = handler; return this; }

            public AlertDialog Show()
            {
                StandIn.Host.Dialogs.Show(new StandIn.Host.OpenDialog(_title, _message, new[] { _positive, _negative }, answer =>
                {
                    (answer == _positive ? _onPositive : _onNegative)?.Invoke(this, EventArgs.Empty);
                    return true;
                }));
                return new AlertDialog();
            }
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Gms.Common
{
    public enum ConnectionResult
    {
        Success = 0,
        ServiceMissing = 1
    }

    /// <summary>This device has no Google Play services.</summary>
    public class GoogleApiAvailability
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public ConnectionResult IsGooglePlayServicesAvailable(Android.Content.Context context) => ConnectionResult.ServiceMissing;
    }
}

namespace Java.Util
{
    public class UUID : Java.Lang.Object
    {
        private readonly Guid _value;

        private UUID(Guid value)
        {
            _value = value;
        }

        public static UUID FromString(string uuid) => new UUID(Guid.Parse(uuid));

        public override string ToString() => _value.ToString();
    }
}

namespace Android.Bluetooth
{
    public enum DeviceClass
    {
        ImagingPrinter = 0x680
    }

    public class BluetoothClass : Java.Lang.Object
    {
        internal BluetoothClass(DeviceClass deviceClass)
        {
            DeviceClass = deviceClass;
        }

        public DeviceClass DeviceClass { get; }
    }

    public class BluetoothSocket : Java.Lang.Object
    {
        internal BluetoothSocket(BluetoothDevice device)
        {
            Device = device;
        }

        public BluetoothDevice Device { get; }
        public bool IsConnected { get; private set; }

        public void Connect()
        {
            if (!BluetoothAdapter.DefaultAdapter.InRange.Contains(Device))
                throw new Java.IO.IOException("read failed, socket might closed or timeout");
            IsConnected = true;
        }

        public void Close() => IsConnected = false;
    }

    public class BluetoothDevice : Java.Lang.Object
    {
        public const string ActionFound = "android.bluetooth.device.action.FOUND";
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";

        internal BluetoothDevice(string name, string address, DeviceClass deviceClass)
        {
            Name = name;
            Address = address;
            BluetoothClass = new BluetoothClass(deviceClass);
        }

        public string Name { get; }
        public string Address { get; }
        public BluetoothClass BluetoothClass { get; }

        public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket(this);
    }

    /// <summary>The handheld's radio: discovery finds the devices in range, which the person declares (launcher `bluetooth`).</summary>
    public class BluetoothAdapter
    {
        internal readonly List<BluetoothDevice> InRange = new List<BluetoothDevice>();

        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

        public ICollection<BluetoothDevice> BondedDevices { get; } = new List<BluetoothDevice>();

        /// <summary>A device comes into range; an imaging printer's class is 0x680 unless another is given.</summary>
        public void Declare(string name, string address, DeviceClass deviceClass = DeviceClass.ImagingPrinter) => InRange.Add(new BluetoothDevice(name, address, deviceClass));

        public bool StartDiscovery()
        {
            // The found broadcasts for every declared device go out synchronously before
            // StartDiscovery returns; Android's discovery runs asynchronously and returns false
            // while the adapter is off.
            foreach (var device in InRange.ToList())
                Android.App.Application.Context.SendBroadcast(new Android.Content.Intent(BluetoothDevice.ActionFound).PutExtra(BluetoothDevice.ExtraDevice, device));
            return true;
        }

        /// <summary>
        /// Any string is accepted as an address, and an unknown one gives a device with no name;
        /// Android throws for an address not in its valid form.
        /// </summary>
        public BluetoothDevice GetRemoteDevice(string address) =>
            InRange.Concat(BondedDevices).FirstOrDefault(d => d.Address == address) ?? new BluetoothDevice(null, address, 0);
    }
}
