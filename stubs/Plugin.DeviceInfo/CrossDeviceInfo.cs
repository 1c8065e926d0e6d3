// Stand-in for Plugin.DeviceInfo: the handheld is a Zebra TC20 unless HANDHELD_MANUFACTURER and HANDHELD_MODEL name another.
using System;

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform
    {
        Unknown,
        Android
    }
}

namespace Plugin.DeviceInfo
{
    using Plugin.DeviceInfo.Abstractions;

    public class DeviceInfoImplementation
    {
        public string Id => Environment.MachineName;
        public string Manufacturer => Environment.GetEnvironmentVariable("HANDHELD_MANUFACTURER") ?? "Zebra Technologies";
        public string Model => Environment.GetEnvironmentVariable("HANDHELD_MODEL") ?? "TC20";
        public string DeviceName => Environment.MachineName;
        /// <summary>
        /// This is the host machine's OS version, not an Android version.
        /// </summary>
        public string Version => Environment.OSVersion.Version.ToString();
        public Platform Platform => Platform.Android;
    }

    public static class CrossDeviceInfo
    {
        public static DeviceInfoImplementation Current { get; } = new DeviceInfoImplementation();
    }
}
