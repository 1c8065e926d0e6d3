// Stand-in for Plugin.DeviceInfo: describes this machine as the handheld.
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
        public string Manufacturer => "Generic";
        public string Model => Environment.OSVersion.Platform.ToString();
        public string DeviceName => Environment.MachineName;
        public string Version => Environment.OSVersion.Version.ToString();
        public Platform Platform => Platform.Android;
    }

    public static class CrossDeviceInfo
    {
        public static DeviceInfoImplementation Current { get; } = new DeviceInfoImplementation();
    }
}
