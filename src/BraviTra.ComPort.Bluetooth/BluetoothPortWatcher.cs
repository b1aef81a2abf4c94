/*
 * Keeps AvailablePorts holding one BluetoothPort for each powered-on Bluetooth adapter. Start
 * clears the list, then either subscribes to adapter discovery or, where that is unsupported, uses
 * the current adapter directly. Each found adapter gets one status subscription, stored by
 * adapter. A PoweredOn status adds a port for that adapter if it has none, and any other status
 * removes and disposes its port. Stop disposes the discovery subscription and every status
 * subscription before calling base.Stop.
 */
using System.Reactive;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.IO.Ports.ComPort;
using Sylenix.Linq;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Plugin.BluetoothLE;

namespace BraviTra.ComPort.Bluetooth;

/// <summary>
/// Instances of this class are <see cref="PortWatcher" /> implementation for Bluetooth devices.
/// </summary>
/// <seealso cref="Sylenix.IO.Ports.ComPort.PortWatcher" />
public class BluetoothPortWatcher : PortWatcher
{
    private static ILogger log => LogHelper.GetLogger<BluetoothPortWatcher>();
    /// <summary>
    /// Keyed by adapter, so an adapter that is reported more than once still gets a single status
    /// subscription.
    /// </summary>
    private readonly ThreadSafeDictionary<IAdapter, IDisposable> adapterStateSubscriptions;
    private IDisposable? adapterScannerSubscription;

    /// <summary>
    /// Initializes a new instance of the <see cref="BluetoothPortWatcher" /> class.
    /// </summary>
    public BluetoothPortWatcher()
    {
        adapterStateSubscriptions = [];
    }

    /// <inheritdoc />
    public override void Dispose()
    {
        log.Debug("Disposing PortWatcher...");
        Stop();
        log.Debug("Disposed PortWatcher.");
    }

    /// <inheritdoc />
    public override void Start()
    {
        try
        {
            // Drops ports listed before this Start, so the list is rebuilt from the adapters found
            // now.
            AvailablePorts.Clear();
            if (CrossBleAdapter.AdapterScanner.IsSupported)
            {
                adapterScannerSubscription = CrossBleAdapter.AdapterScanner.FindAdapters()
                    .Subscribe(OnAdapterFound,
                        er => log.Error(ex => ex("An error has occurred when scanning for adapters."), er),
                        () => log.Debug(m => m("Scanning for adapters has completed.")));
            }
            else if (CrossBleAdapter.Current is not null)
            {
                // Without adapter scanning, only the current adapter is watched, and it is handled
                // the same way as a discovered adapter.
                OnAdapterFound(CrossBleAdapter.Current);
            }
            else
            {
                log.Warn(m => m(
                    "Adapter scanning not supported, and no bluetooth adapters detected on started. Bluetooth support is disabled."));
            }
        }
        catch (Exception e)
        {
            // Failures while finding adapters are logged rather than thrown, so Start returns and
            // no ports are added.
            log.Error(m => m("Bluetooth not supported on this platform, and no bluetooth adapters detected on started. Bluetooth support is disabled."), e);
        }
    }

    /// <inheritdoc />
    public override void Stop()
    {
        adapterScannerSubscription?.Dispose();
        // Each status subscription is disposed before the dictionary is cleared, so a later Start
        // subscribes again through GetOrAdd.
        foreach (var keyValue in adapterStateSubscriptions)
        {
            keyValue.Value.Dispose();
        }

        adapterStateSubscriptions.Clear();
        base.Stop();
    }

    private void OnAdapterFound(IAdapter adapter)
    {
        // The factory runs only when the adapter has no entry yet, so a repeated discovery adds no
        // second status handler.
        adapterStateSubscriptions.GetOrAdd(adapter, k =>
            adapter.WhenStatusChanged()
                .Subscribe(adapterStatus =>
                    {
                        log.Debug(m => m("{0} adapter status has changed to {1}.", adapter.DeviceName, adapterStatus));

                        try
                        {
                            if (adapterStatus == AdapterStatus.PoweredOn)
                            {
                                // A repeated PoweredOn for the same adapter adds no second port.
                                if (!AvailablePorts.OfType<BluetoothPort>().Any(m => m.Adapter == adapter))
                                {
                                    var availablePort = new BluetoothPort(adapter);
                                    AvailablePorts.Add(availablePort);
                                }
                            }
                            else
                            {
                                // Any status other than PoweredOn removes this adapter's port and
                                // disposes it, which stops the scan on its adapter.
                                if (AvailablePorts.OfType<BluetoothPort>().Any(m => m.Adapter == adapter, out var port))
                                {
                                    AvailablePorts.Remove(port);
                                    port.Dispose();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors are caught inside the handler, so one failed update does not
                            // end the status subscription.
                            log.Error(m => m("An error has occurred when handling the adapter status change event for {0}.", adapter.DeviceName), ex);
                        }
                    },
                    er => log.Error(
                        m => m("An error occurred when subscribing to adapter status change on {0}.", adapter.DeviceName), er),
                    () => log.Debug(m =>
                        m("Scanning for {0} adapter status changes has completed.", adapter.DeviceName))));
    }
}
