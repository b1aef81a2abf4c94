#pragma warning disable CA1416
using Sylenix.IO.Ports.ComPort.Extensions;
using Sylenix.IO.Ports.ComPort.Interfaces;
using Sylenix.Logging;

using Microsoft.Extensions.Logging;

using System.Management;
using System.Runtime.InteropServices;

namespace Sylenix.IO.Ports.ComPort.Internal;

/// <summary>
/// Windows-only notifier that raises add and remove events for serial-class PnP entities, using two
/// WMI event watchers plus a one-time scan of devices already present when started.
/// </summary>
internal class WindowsUsbSerialNotifier : IUsbNotifier, IDisposable
{
    private readonly ManagementEventWatcher instanceCreationEventWatcher = default!;
    private readonly ManagementEventWatcher instanceDeletionEventWatcher = default!;

    private static ILogger log => LogHelper.GetLogger<WindowsUsbSerialNotifier>();

    public event Action<SerialUsbDevice> UsbDeviceAdded = default!;

    public event Action<SerialUsbDevice> UsbDeviceRemoved = default!;

    public bool IsDisposed { get; private set; }

    /// <summary>
    /// Creates a new instance of <see cref="WindowsUsbSerialNotifier"/> class.
    /// </summary>
    /// <exception cref="InvalidOperationException"></exception>
    public WindowsUsbSerialNotifier()
    {
        // The platform check goes through DefaultPortWatcher.IsOSPlatform rather than
        // RuntimeInformation directly, so the same test applies here as in the other platform
        // checks.
        if (!DefaultPortWatcher.IsOSPlatform.Invoke(OSPlatform.Windows))
        {
            throw new InvalidOperationException($"This class is only support on Windows based platforms. {Environment.OSVersion.Platform} is not supported");
        }

        // Create new instances of the ManagementEventWatcher so we're able to watch for instances being created and deleted
        instanceCreationEventWatcher = new ManagementEventWatcher();
        instanceDeletionEventWatcher = new ManagementEventWatcher();

        // Attach the event to our watchers, so we're able to determine when an instance is created or deleted
        instanceCreationEventWatcher.EventArrived += PnPEntityCreationEventWatcher_EventArrived;
        instanceDeletionEventWatcher.EventArrived += PnPEntityDeletionEventWatcher_EventArrived;

        // Create a new query. We're watching for creations of Win32_PnPEntity instances and trigger within 2 seconds of it occurring
        // NOTE: We only want to use Win32_PnPEntity instances that have the SERIAL_CLASS_ID. This ensures we're only getting serial devices and not other type of devices
        instanceCreationEventWatcher.Query = new WqlEventQuery($"SELECT * FROM __InstanceCreationEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_PnPEntity' AND TargetInstance.ClassGuid='{{{ManagementBaseObjectExtensions.SERIAL_CLASS_ID}}}'");

        // Create a new query. We're watching for deletions of Win32_PnPEntity instances and trigger within 2 seconds of it occurring.
        // NOTE: We only want to use Win32_PnPEntity instances that have the SERIAL_CLASS_ID. This ensures we're only getting serial devices and not other type of devices
        instanceDeletionEventWatcher.Query = new WqlEventQuery($"SELECT * FROM __InstanceDeletionEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_PnPEntity' AND TargetInstance.ClassGuid='{{{ManagementBaseObjectExtensions.SERIAL_CLASS_ID}}}'");
    }

    /// <summary>
    /// Repeated calls do nothing. Handlers are detached before the watchers are stopped, so no
    /// event raised during shutdown reaches this instance.
    /// </summary>
    public void Dispose()
    {
        if (!IsDisposed)
        {
            IsDisposed = true;

            instanceCreationEventWatcher.EventArrived -= PnPEntityCreationEventWatcher_EventArrived;
            instanceDeletionEventWatcher.EventArrived -= PnPEntityDeletionEventWatcher_EventArrived;

            instanceCreationEventWatcher.Stop();
            instanceDeletionEventWatcher.Stop();

            instanceCreationEventWatcher.Dispose();
            instanceDeletionEventWatcher.Dispose();
        }
    }

    /// <summary>
    /// Existing devices are reported before the watchers start, so subscribers must be attached
    /// before Start is called or those initial add events are lost.
    /// </summary>
    public void Start()
    {
        // This scan runs on the calling thread and raises UsbDeviceAdded synchronously for each
        // serial device already present.
        AddExistingWindowsDevices();

        instanceCreationEventWatcher.Start();
        instanceDeletionEventWatcher.Start();
    }

    /// <summary>
    /// The watchers are stopped but not disposed, so Start can be called again. A second Start
    /// rescans and re-raises UsbDeviceAdded for devices already reported.
    /// </summary>
    public void Stop()
    {
        instanceCreationEventWatcher.Stop();
        instanceDeletionEventWatcher.Stop();
    }

    /// <summary>
    /// This runs on a WMI callback thread, not the thread that called Start, so subscribers must
    /// handle cross-thread calls.
    /// </summary>
    private void PnPEntityCreationEventWatcher_EventArrived(object sender, EventArrivedEventArgs e)
    {
        var pnpEntity = (ManagementBaseObject)e.NewEvent["TargetInstance"];
        var pnpEntityDeviceId = pnpEntity["DeviceID"].ToString();

        log.Debug(m => m("Device watcher added event occurred: {0}", pnpEntityDeviceId));

        // The WQL query already filters on the serial class, so this check only repeats that
        // filter on the received instance.
        if (pnpEntity.IsSerialPnpEntity())
        {
            var serialUsbDevice = pnpEntity.GetSerialUsbDevice();
            UsbDeviceAdded?.Invoke(serialUsbDevice);
        }
    }

    /// <summary>
    /// The removed instance is a snapshot of the deleted entity, so it still carries the DeviceID
    /// used as the unique identifier when it was added.
    /// </summary>
    private void PnPEntityDeletionEventWatcher_EventArrived(object sender, EventArrivedEventArgs e)
    {
        var pnpEntity = (ManagementBaseObject)e.NewEvent["TargetInstance"];
        var pnpEntityDeviceId = pnpEntity["DeviceID"].ToString();

        log.Debug(m => m("Device watcher removed event occurred. {0}", pnpEntityDeviceId));

        if (pnpEntity.IsSerialPnpEntity())
        {
            var serialUsbDevice = pnpEntity.GetSerialUsbDevice();
            UsbDeviceRemoved?.Invoke(serialUsbDevice);
        }
    }

    private void AddExistingWindowsDevices()
    {
        // The same class GUID filter as the event queries keeps the initial scan consistent with
        // later add and remove events.
        using var sr = new ManagementObjectSearcher(
            "root\\CIMV2",
            $"SELECT * FROM Win32_PnPEntity WHERE ClassGuid=\"{{{ManagementBaseObjectExtensions.SERIAL_CLASS_ID}}}\""
        );

        // The result is materialised first so the searcher's collection is fully read before any
        // subscriber code runs.
        var pnpEntityList = sr.Get().Cast<ManagementObject>().ToList();

        foreach (var pnpEntity in pnpEntityList)
        {
            if (pnpEntity.IsSerialPnpEntity())
            {
                var serialUsbDevice = pnpEntity.GetSerialUsbDevice();
                UsbDeviceAdded?.Invoke(serialUsbDevice);
            }
        }
    }
}
#pragma warning restore CA1416
