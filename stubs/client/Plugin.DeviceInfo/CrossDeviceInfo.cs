// Stand-in for Plugin.DeviceInfo: the device description, read from the runtime environment.
using System;
using System.Runtime.InteropServices;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Idiom { Unknown, Phone, Tablet, Desktop, TV, Watch, Car }

    public enum Platform { Unknown, Android, iOS, WindowsPhone, Windows, WindowsTablet, WindowsPhoneRT, WindowsStore, Xbox, IoT, macOS, tvOS, watchOS, GTK, Tizen }

    public interface IDeviceInfo
    {
        string DeviceName { get; }
        string Manufacturer { get; }
        string Model { get; }
        Idiom Idiom { get; }
        Platform Platform { get; }
        string Version { get; }
    }
}

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new EnvironmentDeviceInfo();

        private class EnvironmentDeviceInfo : IDeviceInfo
        {
            public string DeviceName => Environment.MachineName;
            /// <summary>
            /// Manufacturer is empty and Model is the OS architecture, for example X64, rather than
            /// the hardware maker and model the library reports.
            /// </summary>
            public string Manufacturer => string.Empty;
            public string Model => RuntimeInformation.OSArchitecture.ToString();
            public Idiom Idiom => Idiom.Desktop;
            public Platform Platform => OperatingSystem.IsWindows() ? Platform.Windows : OperatingSystem.IsMacOS() ? Platform.macOS : Platform.Unknown;
            public string Version => Environment.OSVersion.Version.ToString();
        }
    }
}
