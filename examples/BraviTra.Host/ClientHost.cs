using Autofac;
using BraviTra.Core.Ports;
using BraviTra.Core.Services;
using BraviTra.Core.Services.Storage;
using BraviTra.Devices;
using BraviTra.Reader;
using BraviTra.Services;
using BraviTra.Telemetry;
using BraviTra.Wpf.Services;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using QualaNor.Client.Shared.Interfaces;
using Sylenix.CS.Models;
using Sylenix.IO.Ports.ComPort;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraviTra.Host;

/// <summary>
/// Starts the client as its WPF host does, on a headless platform: the platform, the host's services, then the app.
/// The devices on its ports are the stand-in EPD reader, telemetry receiver and Bluetooth reader.
/// </summary>
public static class ClientHost
{
    public static readonly EpdReaderStandIn Reader = new(new Port { Name = "EPD reader", Descriptor = "stand-in-epd-reader", VendorId = 0xEBB, ProductId = 0x340 });

    public static readonly TelemetryReceiverStandIn Receiver = new(new Port { Name = "Telemetry receiver", Descriptor = "stand-in-telemetry", VendorId = 0x483, ProductId = 0xA22B });

    public static readonly BluetoothReaderStandIn Bluetooth = new(new Port { Name = "Bluetooth reader", Descriptor = "stand-in-bluetooth-reader", VendorId = 0x2DCF, ProductId = 0x6002 });

    public static App App { get; private set; }

    /// <summary>The ports the devices are on, listed when watching starts.</summary>
    private class DevicePortWatcher : PortWatcher
    {
        public override void Start()
        {
            foreach (var port in new[] { Reader.Port, Receiver.Port, Bluetooth.Port }.Except(AvailablePorts))
                AvailablePorts.Add(port);
            IsLoaded = true;
        }
    }

    /// <summary>What the host registers for the app: settings in the data folder, the devices' ports, files, drives, the screen.</summary>
    private class HostStartupService(string dataFolder, string mountRoot) : StartupService
    {
        public override void RegisterPlatformSpecificDependencies(ContainerBuilder builder)
        {
            builder.RegisterInstance<ISettings>(new FileSettings(Path.Combine(dataFolder, "Settings.json")));
            builder.RegisterInstance<TelemetryReceiverFactory>((port, token) => Task.FromResult(port.Equals(Receiver.Port) ? Receiver.Open() : null));
            builder.RegisterInstance(new DeviceIdentifyingPortWatcher((port, token) => Task.FromResult(Open(port)),
                new CompositePortWatcher([new DevicePortWatcher()])));
            builder.RegisterInstance<FileService>(new WpfFileService());
            builder.RegisterInstance<RemovableStorageWatcher>(new MountFolderStorageWatcher(mountRoot));
            builder.RegisterInstance<DisplayService>(new HeadlessDisplayService());
            builder.RegisterInstance(new UserActivityService());
            builder.RegisterInstance<EpdReaderFactory>((port, token) => Task.FromResult(Open(port)));
        }
    }

    /// <summary>The reader on a port; a Bluetooth reader is opened anew each time, as the client disposes the one it let go.</summary>
    private static IComPortDevice Open(Port port) => port.Equals(Reader.Port) ? Reader : port.Equals(Bluetooth.Port) ? Bluetooth.Open() : null;

    /// <summary>Starts the app once in this process, keeping its settings in the data folder; drives are the folders under the mount root.</summary>
    public static App Start(string dataFolder, string mountRoot)
    {
        if (App != null)
            return App;

        NotifyPropertyChanged.IsGuiThreadFunc = () => true;
        var platform = new HeadlessPlatform();
        Device.PlatformServices = platform;
        Ticker.SetDefault(platform.CreateTicker());
        DependencyService.RegisterSingleton<ISystemResourcesProvider>(platform);

        // The start-up service reads the package information when it is first made.
        DependencyService.RegisterSingleton<IPackageInformationService>(new PackageInformationService());
        DependencyService.RegisterSingleton<StartupService>(new HostStartupService(dataFolder, mountRoot));
        DependencyService.RegisterSingleton<IInputService>(new LinuxInputService());
        DependencyService.RegisterSingleton<IScreenshotCamera>(new BlankScreenCamera());

        App = new App();
        HeadlessPlatform.RaiseLifecycle(App);
        App.LoadStartupPageAsync();
        App.SendStart();
        return App;
    }
}
