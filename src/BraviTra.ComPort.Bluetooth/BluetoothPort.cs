using System.Reactive.Linq;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.CS.Universal.Extensions;
using Sylenix.IO.Ports.ComPort;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Plugin.BluetoothLE;

namespace BraviTra.ComPort.Bluetooth;

/// <summary>
/// Represents a Bluetooth COM port.
/// </summary>
/// <seealso cref="Sylenix.IO.Ports.ComPort.Port" />
public class BluetoothPort : Port, IDisposable
{
    /// <summary>
    /// Every caller of Scan is kept here, and all of them share the one adapter scan held in
    /// masterSubscription.
    /// </summary>
    private readonly ThreadSafeHashSet<ScanSubscription> innerSubscriptions;
    private IDisposable? masterSubscription;
    private bool isScanningPaused;

    private static ILogger log => LogHelper.GetLogger<BluetoothPort>();
    /// <summary>
    /// Guards the subscription set, the paused flag and starting or stopping the adapter scan, so
    /// that a concurrent add and remove cannot both start or both stop the scan.
    /// </summary>
    private readonly ReaderWriterLockSlim startStopSyncRoot = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="BluetoothPort"/> class.
    /// </summary>
    /// <param name="adapter">The Bluetooth adapter.</param>
    public BluetoothPort(IAdapter adapter)
    {
        Adapter = adapter;

        innerSubscriptions = [];

        Name = adapter.DeviceName;
        // Every Bluetooth port gets the same descriptor and product id, so ports are told apart by
        // the adapter they wrap.
        Descriptor = "0";
        ProductId = 0xBBBB;
    }

    /// <summary>
    /// Releases unmanaged resources.
    /// </summary>
    public void Dispose() => Adapter.StopScan();

    /// <summary>
    /// Gets the adapter.
    /// </summary>
    public IAdapter Adapter { get; }

    /// <summary>
    /// Gets a value indicating whether multiple clients can use this port, while still functioning.
    /// This value may change during the lifecycle of a port.
    /// </summary>
    public override bool IsMultiUseSupported => true;

    /// <summary>
    /// Scan for available BLE advertisements.
    /// </summary>
    /// <param name="onNext">The on next.</param>
    /// <param name="onError">The on error.</param>
    /// <param name="onCompleted">The on completed.</param>
    /// <returns>
    /// An <see cref="IDisposable"/> instance which will cancel this scan when disposed.
    /// </returns>
    public IDisposable Scan(Action<IScanResult>? onNext, Action<Exception>? onError, Action? onCompleted)
    {
        int subscriptionCount;
        ScanSubscription subscription;
        using (startStopSyncRoot.WriteLock())
        {
            subscription = new()
            {
                OnNext = onNext, OnError = onError, OnCompleted = onCompleted,
            };
            innerSubscriptions.Add(subscription);
            subscription.Disposed += InnerSubscription_Disposed;
            subscriptionCount = innerSubscriptions.Count;
            // Only the first subscriber starts the adapter scan; later ones are added to the
            // fan-out of the scan already running. A scan is started here even while the port is
            // paused, since the count is zero only after every subscriber has gone.
            if (subscriptionCount == 1)
            {
                ScanInternal();
            }
            else
            {
                log.Debug(m => m("{0} is already being used by {1} other subscriptions to scan for Bluetooth advertisements. No need to start again.",
                    DisplayName, subscriptionCount));
            }
        }

        return subscription;
    }

    /// <summary>
    /// Pause a scan.
    /// </summary>
    public void PauseScan()
    {
        using (startStopSyncRoot.WriteLock())
        {
            var subscriptionCount = innerSubscriptions.Count;
            // Pausing stops the adapter scan but keeps the subscribers, so ResumeScan can restart
            // it for them. With no subscribers there is no scan to pause and the call does
            // nothing.
            if (!isScanningPaused && subscriptionCount > 0)
            {
                log.Debug(m => m("Pausing scanning."));
                isScanningPaused = true;
                StopScanInternal();
            }
        }
    }

    /// <summary>
    /// Resume a scan.
    /// </summary>
    public void ResumeScan()
    {
        using (startStopSyncRoot.WriteLock())
        {
            var subscriptionCount = innerSubscriptions.Count;
            // Resuming only restarts the scan that PauseScan stopped; when not paused, or with no
            // subscribers left, nothing is started.
            if (isScanningPaused && subscriptionCount > 0)
            {
                log.Debug(m => m("Resuming scanning."));
                isScanningPaused = false;
                ScanInternal();
            }
        }
    }

    private void ScanInternal()
    {
        log.Debug(m => m("Starting scanning for Bluetooth advertisements on {0}...", DisplayName));
        // The adapter scan subscription is replaced here, so this must only run while no earlier
        // one is still active, or that one would never be disposed.
        masterSubscription = Adapter.Scan().Subscribe(OnNext, OnError, OnCompleted);
        log.Debug(m => m("Started scanning for Bluetooth advertisements on {0}.", DisplayName));
    }

    private void StopScanInternal()
    {
        log.Debug(m => m("Stopping scanning for Bluetooth advertisements on {0}...", DisplayName));
        masterSubscription?.Dispose();
        // Disposing the subscription alone may not halt the adapter, so the scan is also stopped
        // explicitly.
        Adapter.StopScan();
        log.Debug(m => m("Stopped scanning for Bluetooth advertisements on {0}.", DisplayName));
    }

    private void InnerSubscription_Disposed(object? sender, EventArgs e)
    {
        int subscriptionCount;
        using (startStopSyncRoot.WriteLock())
        {
            // Disposing a subscription again after removal leaves the count unchanged, because the
            // handler has already been detached.
            var subscription = (ScanSubscription)sender!;
            innerSubscriptions.Remove(subscription);
            subscription.Disposed -= InnerSubscription_Disposed;
            subscriptionCount = innerSubscriptions.Count;
            // The last subscriber leaving stops the adapter scan, including while paused.
            if (subscriptionCount == 0)
            {
                isScanningPaused = false;
                StopScanInternal();
            }
            else
            {
                log.Debug(m => m("{0} is still being used by {1} other subscriptions to scan for Bluetooth advertisements. No need to stop the scan.",
                    DisplayName, subscriptionCount));
            }
        }
    }

    private void OnNext(IScanResult scanResult)
    {
        // The handlers are copied first so subscribers that dispose themselves inside a callback
        // do not change the set while it is being walked.
        var actions = innerSubscriptions.Select(m => m.OnNext).ToArray();
        foreach (var action in actions)
        {
            // ReSharper disable once HeapView.DelegateAllocation
            action?.Invoke(scanResult);
        }
    }

    private void OnError(Exception er)
    {
        var actions = innerSubscriptions.Select(m => m.OnError).ToArray();
        foreach (var action in actions)
        {
            // ReSharper disable once HeapView.DelegateAllocation
            action?.Invoke(er);
        }
    }

    private void OnCompleted()
    {
        var actions = innerSubscriptions.Select(m => m.OnCompleted).ToArray();
        foreach (var action in actions)
        {
            // ReSharper disable once HeapView.DelegateAllocation
            action?.Invoke();
        }
    }

    /// <summary>
    /// Disposing only raises Disposed; removing it from the port and stopping the scan happen in
    /// the port's handler.
    /// </summary>
    private class ScanSubscription : IDisposable
    {
        /// <summary>
        /// Occurs when the instance is disposed.
        /// </summary>
        public event EventHandler? Disposed;

        /// <summary>
        /// Gets or sets an action to be triggered when there is a next rx value.
        /// </summary>
        public Action<IScanResult>? OnNext { get; set; }

        /// <summary>
        /// Gets or sets an action to be triggered when a stream or subscription has an error.
        /// </summary>
        public Action<Exception>? OnError { get; set; }

        /// <summary>
        /// Gets or sets an action to be triggered when a stream or subscription completes.
        /// </summary>
        public Action? OnCompleted { get; set; }

        /// <inheritdoc />
        public void Dispose() => Disposed?.Invoke(this, EventArgs.Empty);
    }
}
