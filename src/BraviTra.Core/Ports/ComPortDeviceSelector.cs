/*
 * Keeps the application's EPD readers and telemetry receiver in step with the serial ports that
 * are present and the device choices in Settings. Changes to the watched port list or to the two
 * selection settings queue a reconciliation on the thread pool, and an async lock runs those
 * reconciliations one at a time. Each run disposes devices whose port is no longer wanted, or
 * keeps them when the other role still uses that port. It then opens devices on newly configured
 * ports and publishes the results through ComPortDevices, EpdReader and TelemetryWrapper. One
 * device object can serve both roles on a shared port, and activeComPortDevices holds every live
 * instance for reuse.
 */
namespace BraviTra.Core.Ports;

using Sylenix.CS.Models;
using Sylenix.CS.Universal.Classes.Async;
using Sylenix.CS.Universal.Extensions;
using Sylenix.CS.Universal.Policies;
using Sylenix.Collections.Specialized;
using Sylenix.ElectronicDosemeter;
using Sylenix.IO.Ports.ComPort;
using Sylenix.IO.Ports.ComPort.Extensions;
using Sylenix.Linq;
using Sylenix.Logging;
using Sylenix.Telemetry;
using global::BraviTra.Core.Extensions;
using global::BraviTra.Reader;
using global::BraviTra.Telemetry;
using global::BraviTra.Telemetry.Interfaces;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

public class ComPortDeviceSelector : NotifyPropertyChanged, IDisposable
{
    /// <summary>
    /// Serializes SetConfiguredDevicesAync runs, so each reconciliation starts from the devices and
    /// wrapper that the previous run left behind.
    /// </summary>
    private readonly AsyncLock configuredDevicesLock = new();

    private readonly DeviceIdentifyingPortWatcher portWatcher;
    private readonly EpdReaderFactory epdReaderFactory;
    private readonly TelemetryReceiverFactory telemetryReceiverFactory;

    /// <summary>
    /// Governs retries of the port snapshot when the two watcher collections differ in length
    /// during an update. It uses no base delay between attempts.
    /// </summary>
    private static readonly RetryPolicy AVAILABLE_PORTS_RETRY_POLICY = new RetryPolicy(10, TimeSpan.Zero, true, BackoffType.DecorrelatedJitter);

    /// <summary>
    /// The EPD reader devices currently published. It is replaced as a whole on each change and
    /// never edited in place, so readers of the property never see a half-built list.
    /// </summary>
    private IReadOnlyCollection<IComPortDevice> comPortDevices;
    /// <summary>
    /// Every device instance this selector has opened and not yet disposed, whatever its role. A
    /// port shared by reader and receiver appears here once, which lets one role find and reuse the
    /// other's device instead of opening the port again.
    /// </summary>
    private readonly ICollection<IComPortDevice> activeComPortDevices;
    private TelemetryWrapper telemetryWrapper;
    private IElectronicDosemeterReader epdReader;
    private BraviTra.Reader.ConnectionStatus? epdReaderConnectionStatus;
    private bool isLoading;
    /// <summary>
    /// Set when any reader fails to open during the current reconciliation and reset at the start
    /// of the next. UpdateConnectionStatus reads it when ComPortDevices is assigned.
    /// </summary>
    private bool isEpdReaderConfigurationFailed;

    private static ILogger log => LogHelper.GetLogger<ComPortDeviceSelector>();

    public ComPortDeviceSelector(
        DeviceIdentifyingPortWatcher portWatcher,
        EpdReaderFactory epdReaderFactory,
        TelemetryReceiverFactory telemetryReceiverFactory)
    {
        this.portWatcher = portWatcher;
        this.epdReaderFactory = epdReaderFactory;
        this.telemetryReceiverFactory = telemetryReceiverFactory;

        // Assigned before the change handler is attached, so EpdReader stays null at construction.
        // The setter still runs UpdateConnectionStatus, which leaves the status null because there
        // are no readers.
        this.ComPortDevices = new List<IComPortDevice>();
        this.activeComPortDevices = new List<IComPortDevice>();

        this.AttachPropertyChanged<ComPortDeviceSelector>(
            m => m.ComPortDevices,
            this.OnComPortDevicesChanged);
    }

    /// <summary>
    /// Stops watching first so no new reconciliation is queued while devices are torn down.
    /// </summary>
    public void Dispose()
    {
        this.Stop();

        this.DetachPropertyChanged<ComPortDeviceSelector>(
            m => m.ComPortDevices,
            this.OnComPortDevicesChanged);

        this.TelemetryWrapper?.Dispose();

        // Iterates over a copy of the active list and then clears the original. The telemetry
        // receiver is disposed here through that list, since the wrapper disposal above does not
        // remove it.
        foreach (IComPortDevice device in this.activeComPortDevices.ToList())
        {
            device.Dispose();
        }

        this.activeComPortDevices.Clear();
    }

    public IElectronicDosemeterReader EpdReader
    {
        get
        {
            return this.epdReader;
        }

        private set
        {
            _ = this.SetProperty(ref this.epdReader, value);
        }
    }

    public BraviTra.Reader.ConnectionStatus? EpdReaderConnectionStatus
    {
        get
        {
            return this.epdReaderConnectionStatus;
        }

        set
        {
            _ = this.SetProperty(ref this.epdReaderConnectionStatus, value);
        }
    }

    public IReadOnlyCollection<IComPortDevice> ComPortDevices
    {
        get
        {
            return this.comPortDevices;
        }

        private set
        {
            _ = this.SetProperty(ref this.comPortDevices, value);
            // Runs on every assignment, including one where SetProperty sees no change, so the
            // status also reflects a failure flag set during the same run.
            this.UpdateConnectionStatus();
        }
    }

    public TelemetryWrapper TelemetryWrapper
    {
        get
        {
            return this.telemetryWrapper;
        }

        private set
        {
            _ = this.SetProperty(ref this.telemetryWrapper, value);
        }
    }

    public bool IsLoading
    {
        get
        {
            return this.isLoading;
        }

        private set
        {
            _ = this.SetProperty(ref this.isLoading, value);
        }
    }

    /// <summary>
    /// Detaches before reattaching, so handlers are not registered twice.
    /// </summary>
    public void Restart()
    {
        this.Stop();
        this.Start();
    }

    public void Start()
    {
        log.Debug("Starting COM port device selector...");

        Settings.Instance.PropertyChanged += this.Settings_PropertyChanged;

        // Settings are subscribed before the port watcher starts, so selection changes made during
        // startup are not lost.
        this.portWatcher.AvailablePorts.AttachCollectionChanged(
            this.OnAvailablePortsCollectionChanged,
            true);

        this.portWatcher.Start();

        log.Debug("Started COM port device selector.");
    }

    public void Stop()
    {
        log.Debug("Stopping COM port device selector...");

        // Stopping the watcher before detaching keeps it from raising port changes against a
        // half-detached selector. Reconciliations already queued still run to completion.
        this.portWatcher.Stop();

        this.portWatcher.AvailablePorts.DetachCollectionChanged(
            this.OnAvailablePortsCollectionChanged,
            false);

        Settings.Instance.PropertyChanged -= this.Settings_PropertyChanged;

        log.Debug("Stopped COM port device selector.");
    }

    private void OnComPortDevicesChanged(ComPortDeviceSelector selector, System.ComponentModel.PropertyChangedEventArgs args)
    {
        // Every published device is cast to the reader interface; the telemetry receiver lives
        // only in TelemetryWrapper.
        IElectronicDosemeterReader[] epdReaders = this.ComPortDevices.Cast<IElectronicDosemeterReader>().ToArray();

        // With no readers EpdReader becomes null and with one it is that reader itself. Two or
        // more readers are combined, for example readers on COM3 and COM5 become one
        // CompositeElectronicDosemeterReader.
        IElectronicDosemeterReader epdReader = epdReaders.Length switch
        {
            0 => null,
            1 => epdReaders.First(),
            _ => new CompositeElectronicDosemeterReader(epdReaders),
        };

        this.EpdReader = epdReader;
    }

    private void Settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // A null argument is treated as a change to everything and also triggers reconciliation.
        if (e == null || e.PropertyName == nameof(Settings.EpdReaderSelection) || e.PropertyName == nameof(Settings.TelemetryReceiverSelection))
        {
            this.SetConfiguredDevices();
        }
    }

    private void OnAvailablePortsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        this.SetConfiguredDevices();
    }

    /// <summary>
    /// Fire-and-forget: the task is discarded, so SetConfiguredDevicesAync catches and logs all of
    /// its own exceptions.
    /// </summary>
    private void SetConfiguredDevices()
    {
        _ = Task.Run(this.SetConfiguredDevicesAync);
    }

    private async Task SetConfiguredDevicesAync()
    {
        try
        {
            using (IDisposable configuredDevicesLocker = await this.configuredDevicesLock.LockAsync().ConfigureAwait(false))
            {
                log.Debug(m => m("Configuring ports..."));

                Stopwatch configurationStopwatch = Stopwatch.StartNew();

                // Cleared before any work, so a failure from an earlier run does not persist once
                // readers open cleanly.
                this.isEpdReaderConfigurationFailed = false;

                Port[] availablePorts = null;
                PortInfo[] availablePortInfos = null;

                // Takes both collections as one snapshot. If their lengths differ, the watcher was
                // probably mid-update, so the throw makes the policy retry. If every attempt
                // fails, the outer catch logs and this run changes nothing.
                await AVAILABLE_PORTS_RETRY_POLICY.ExecuteAsync(() =>
                {
                    availablePorts = this.portWatcher.AvailablePorts.ToArray();
                    availablePortInfos = this.portWatcher.AvailablePortInfos.ToArray();

                    if (availablePorts.Length != availablePortInfos.Length)
                    {
                        throw new InvalidOperationException("The available ports collection and the available port infos collection must have the same length.");
                    }

                    return Task.CompletedTask;
                }, CancellationToken.None).ConfigureAwait(false);

                // The old collection and wrapper are captured before any change, because later
                // steps compare against them and dispose from them.
                IReadOnlyCollection<IComPortDevice> oldComPortDevices = this.ComPortDevices;

                TelemetryWrapper oldTelemetryWrapper = this.TelemetryWrapper;

                IReadOnlyCollection<Port> newEpdReaderPorts = availablePortInfos.GetConfiguredReaderPorts();
                Port newTelemetryReceiverPort = availablePorts.GetConfiguredPort(DeviceType.TelemetryReceiver);

                // Collects the previously published devices whose port is no longer among the
                // configured reader ports.
                List<IComPortDevice> unchangedEpdReaders = oldComPortDevices.Where(m => !newEpdReaderPorts.Contains(m.Port)).ToList();

                foreach (IComPortDevice reader in unchangedEpdReaders)
                {
                    try
                    {
                        // A dropped reader whose port is not the new telemetry port is closed
                        // outright. One on the telemetry port stays open so the receiver setup
                        // below can reuse it.
                        if (reader.Port != newTelemetryReceiverPort)
                        {
                            this.activeComPortDevices.Remove(reader);
                            reader.Dispose();

                            continue;
                        }

                        // Discovery is stopped only when the active list still holds a reader on
                        // that port; otherwise the device is left untouched.
                        if (!this.activeComPortDevices.Any(m => m.Port == reader.Port && m is IElectronicDosemeterReader))
                        {
                            continue;
                        }

                        if (reader is IElectronicDosemeterReader epdReader)
                        {
                            await epdReader.StopDiscovery(CancellationToken.None).ConfigureAwait(false);
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error(m => m("An error occurred when disposing an old EPD reader ({0}).", reader), e);
                    }
                }

                // Runs only when the receiver's port changes, including a change to or from null;
                // an unchanged port keeps the existing wrapper.
                if (newTelemetryReceiverPort != oldTelemetryWrapper?.TelemetryReceiver.Port)
                {
                    try
                    {
                        if (oldTelemetryWrapper != null)
                        {
                            // The old receiver device is closed only if no reader is about to use
                            // its port. If a reader will use it, only receiving is stopped, so the
                            // device can be kept as a reader.
                            if (!newEpdReaderPorts.Contains(oldTelemetryWrapper.TelemetryReceiver.Port))
                            {
                                this.activeComPortDevices.Remove(oldTelemetryWrapper.TelemetryReceiver);
                                oldTelemetryWrapper.TelemetryReceiver.Dispose();
                            }
                            else if (this.activeComPortDevices.Any(m => m.Port == oldTelemetryWrapper.TelemetryReceiver.Port))
                            {
                                await oldTelemetryWrapper.TelemetryReceiver.StopReceiving(CancellationToken.None).ConfigureAwait(false);
                            }

                            // The wrapper is disposed here, but TelemetryWrapper still points to
                            // it until the receiver step below assigns a new value.
                            oldTelemetryWrapper.Dispose();
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error(m => m("An error occurred when disposing the old telemetry receiver ({0}).", oldTelemetryWrapper.TelemetryReceiver), e);
                    }
                }

                // Example: old readers on A and B with configured ports B and C give portsToAdd
                // [C], and the kept list below is [B].
                List<Port> portsToAdd = newEpdReaderPorts.Except(oldComPortDevices.Select(m => m.Port)).ToList();
                List<IComPortDevice> newComPortDevices = oldComPortDevices.Except(unchangedEpdReaders).ToList();

                // Without a factory, or with nothing to add, the kept list is published only if
                // removals actually changed it, which avoids rebuilding EpdReader needlessly.
                if (this.epdReaderFactory != null && portsToAdd.Any())
                {
                    log.Debug(m => m("Configuring EPD readers because there are {0} new ports to add... (portsToAdd: {1})", portsToAdd.Count, portsToAdd.StringJoin(", ", " & ")));

                    List<IComPortDevice> computPortDevices = new List<IComPortDevice>(newComPortDevices);

                    foreach (Port newPort in portsToAdd)
                    {
                        try
                        {
                            log.Debug(m => m("Configuring EPD reader on port {0}...", newPort?.ToString() ?? "null"));

                            Stopwatch epdReaderConfigurationStopwatch = Stopwatch.StartNew();

                            IComPortDevice newEpdReader = default(IComPortDevice);

                            if (newPort != null)
                            {
                                // Reuses an active device that already serves as a reader on this
                                // port, such as a dual-role device. Only when there is none is a
                                // new one created by the factory.
                                if (this.activeComPortDevices.Any(m => m.Port == newPort && m is IElectronicDosemeterReader, out var epdReader))
                                {
                                    newEpdReader = epdReader;
                                }
                                else
                                {
                                    newEpdReader = await this.epdReaderFactory(newPort, CancellationToken.None).ConfigureAwait(false);

                                    if (newEpdReader != null)
                                    {
                                        // Only freshly created devices are added; reused ones are
                                        // already in the active list.
                                        this.activeComPortDevices.Add(newEpdReader);
                                    }
                                }
                            }

                            log.Debug(m => m("EPD reader {0} has been configured in {1:0.00}ms.", newEpdReader?.ToString() ?? "null", epdReaderConfigurationStopwatch.Elapsed.TotalMilliseconds));

                            if (newEpdReader != null)
                            {
                                computPortDevices.Add(newEpdReader);
                            }
                        }
                        catch (Exception e)
                        {
                            log.Error(m => m("An error occurred when creating the new EPD reader. (port: {0})", newPort), e);

                            // A failed port is skipped while the others still open, and the status
                            // becomes ConnectionFailed when ComPortDevices is assigned below.
                            this.isEpdReaderConfigurationFailed = true;
                        }
                    }

                    IEnumerable<string> oldPortNos = oldComPortDevices.Select(m => m.Port.Descriptor);
                    IEnumerable<string> newPortNos = computPortDevices.Select(m => m.Port.Descriptor);

                    log.Debug(m => m("Configured EPD readers have changed from '{0}' to '{1}'.", string.Join(", ", oldPortNos), string.Join(", ", newPortNos)));

                    // Assigned once after the loop, so EpdReader is rebuilt a single time with all
                    // new readers.
                    this.ComPortDevices = computPortDevices;
                }
                else if (!oldComPortDevices.SequenceEqual(newComPortDevices))
                {
                    this.ComPortDevices = newComPortDevices;
                }

                // Repeats the change test, against the wrapper captured before the run, so
                // teardown and setup cover the same port change.
                if (newTelemetryReceiverPort != oldTelemetryWrapper?.TelemetryReceiver.Port)
                {
                    try
                    {
                        log.Debug(m => m("Configuring telemetry receiver because the port has changed from '{0}' to '{1}'...", oldTelemetryWrapper?.TelemetryReceiver.Port.ToString() ?? "null", newTelemetryReceiverPort?.ToString() ?? "null"));

                        Stopwatch telemetryReceiverConfigurationStopwatch = Stopwatch.StartNew();

                        ITelemetryReceiver newTelemetryReceiver = null;

                        if (newTelemetryReceiverPort != null)
                        {
                            // Looks for an existing receiver-capable device on the port, typically
                            // one kept open from its reader role, before asking the factory for a
                            // new one.
                            if (this.activeComPortDevices.OfType<ITelemetryReceiver>().Any(m => m.Port == newTelemetryReceiverPort, out var telemetryReceiver))
                            {
                                newTelemetryReceiver = telemetryReceiver;
                            }
                            else
                            {
                                newTelemetryReceiver = await this.telemetryReceiverFactory(newTelemetryReceiverPort, CancellationToken.None).ConfigureAwait(false);

                                if (newTelemetryReceiver != null)
                                {
                                    this.activeComPortDevices.Add(newTelemetryReceiver);
                                }
                            }
                        }

                        log.Debug(m => m("Configured telemetry receiver has changed from '{0}' to '{1}' in {2:0.00}ms.", oldTelemetryWrapper?.TelemetryReceiver.ToString() ?? "null", newTelemetryReceiver?.ToString() ?? "null", telemetryReceiverConfigurationStopwatch.Elapsed.TotalMilliseconds));

                        // Publishes null when no receiver port is configured or the factory
                        // returned nothing.
                        this.TelemetryWrapper = newTelemetryReceiver != null ? new TelemetryWrapper(newTelemetryReceiver, AppState.Instance, Settings.Instance, false) : null;
                    }
                    catch (Exception e)
                    {
                        log.Error(m => m("An error occurred when creating the new telemetry receiver. (port: {0})", newTelemetryReceiverPort), e);

                        // On failure the wrapper is cleared, so it never keeps pointing at the
                        // disposed old one.
                        this.TelemetryWrapper = null;
                    }
                }

                log.Debug(m => m("Configured ports in {0:0.00}ms.", configurationStopwatch.Elapsed.TotalMilliseconds));
            }
        }
        catch (Exception e)
        {
            log.Error(m => m("An error occurred when setting the configured devices."), e);
        }
    }

    /// <summary>
    /// Reports ConnectionFailed if a reader failed to open in this run, null if no readers are
    /// published, and otherwise Disconnected.
    /// </summary>
    private void UpdateConnectionStatus()
    {
        if (this.isEpdReaderConfigurationFailed)
        {
            this.EpdReaderConnectionStatus = BraviTra.Reader.ConnectionStatus.ConnectionFailed;
            return;
        }

        if (!this.ComPortDevices.OfType<IElectronicDosemeterReader>().Any())
        {
            this.EpdReaderConnectionStatus = null;
            return;
        }

        this.EpdReaderConnectionStatus = BraviTra.Reader.ConnectionStatus.Disconnected;
    }
}
