/*
 * Drives a serial-attached radio as a BluetoothReader. TryInitialize first probes the port with a
 * short-lived serial connection to confirm the reader type. It then opens the persistent
 * controller, wraps it in a MessagingInterop, subscribes to its events and logs the device status.
 * OnStateChanged turns reader state transitions into scan commands, stopping the old scan mode and
 * starting the new one with its filters. Radio busy events add the InCommand state at once, but
 * removal waits for a sliding timer. One cancellation source, cancelled in Dispose, is linked into
 * initialization and state changes.
 */
using Sylenix.CS.Universal.Tasks;
using Sylenix.IO.Bluetooth.Discovery;
using Sylenix.IO.Bluetooth.Extensions;
using Sylenix.IO.Bluetooth.Interfaces;
using Sylenix.IO.Bluetooth.Internals;
using Sylenix.IO.Bluetooth.Nrf52.Internal;
using Sylenix.IO.Ports;
using Sylenix.IO.Ports.ComPort;
using Sylenix.IO.Ports.ComPort.CombinedReader;
using Sylenix.IO.Ports.Interfaces;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Sylenix.IO.Bluetooth.Nrf52
{
    public class Nrf52Reader : BluetoothReader
    {
        /// <summary>
        /// Shared by the probing port in CheckIsValidReader and the persistent
        /// SerialPortController, so both talk to the device at the same rate.
        /// </summary>
        private const int BAUD_RATE = 921600;

        /// <summary>
        /// Delay between an idle report and the removal of InCommand.
        /// </summary>
        private static readonly TimeSpan OUT_OF_COMMAND_TIMEOUT = TimeSpan.FromMilliseconds(2000);

        private static ILogger log { get { return Logging.LogHelper.GetLogger<Nrf52Reader>(); } }

        /// <summary>
        /// Disposing and Disposed are both non-zero, so SetInCommandState stops resetting the
        /// sliding task as soon as disposal begins, not only after it ends.
        /// </summary>
        private enum DisposalState { NotDisposed = 0, Disposing = 1, Disposed = 2, }

        private MessagingInterop messaging;
        private SerialPortController connection;
        private readonly SlidingTask outOfCommandSlidingTask;
        /// <summary>
        /// Latest busy value from the radio; the sliding task's handler reads it to skip removal if
        /// the radio became busy again.
        /// </summary>
        private bool isInCommand;
        private DisposalState disposalState;

        /// <summary>
        /// Hides the base member rather than overriding it, so callers using a BluetoothReader
        /// reference get the base value; true only while a controller exists and is open.
        /// </summary>
        public new bool IsConnected => this.connection?.IsOpen ?? false;

        protected override RssiFilterConfiguration DefaultReaderFilterConfiguration =>
            new RssiFilterConfiguration { OneMeterPowerLevel = -46, ContactPowerLevel = -28 };

        public Nrf52Reader(Port port, IBluetoothDosemeterFactory dosemeterFactory)
            : base(port, dosemeterFactory)
        {
            // SetInCommandState calls Reset on this task each time the radio reports idle, and its
            // handler performs the deferred InCommand removal.
            this.outOfCommandSlidingTask = new SlidingTask(OutOfCommandSlidingTask_Elapsed, OUT_OF_COMMAND_TIMEOUT);
        }

        /// <summary>
        /// The order matters. Marking Disposing first stops idle events from resetting the sliding
        /// task. Cancelling cts ends awaits linked to it in TryInitialize and OnStateChanged.
        /// DisposeConnection unsubscribes the events before the sliding task and the base are
        /// disposed. The finally block records Disposed even if a step throws.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                this.disposalState = DisposalState.Disposing;

                this.cts.Cancel();
                DisposeConnection();

                this.outOfCommandSlidingTask.Dispose();
                base.Dispose();
            }
            finally
            {
                this.disposalState = DisposalState.Disposed;
            }
        }

        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        /// <summary>
        /// Check whether the port is indeed connected to a Nrf52Reader, and if so, instantiate the reader.
        /// </summary>
        public override async Task<bool> TryInitialize(CancellationToken token)
        {
            // An already open connection is left alone and the call simply returns true.
            if (!this.IsConnected)
            {
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(token, cts.Token))
                {
                    // If the probe fails, nothing is replaced and the method returns the current
                    // IsConnected, which is false here.
                    var isValidReader = await CheckIsValidReader(linkedCts).ConfigureAwait(false);
                    if (isValidReader)
                    {
                        // Drops any leftover messaging instance and controller so they are not
                        // orphaned when the fields are reassigned.
                        DisposeConnection();

                        try
                        {
                            this.connection = new SerialPortController(this.Port, BAUD_RATE);

                            this.connection.Open();

                            // The messaging layer is only built on an open port; if Open leaves it
                            // closed, the method returns false without throwing.
                            if (this.IsConnected)
                            {
                                this.messaging = new MessagingInterop(this.connection);

                                // These three subscriptions are removed in DisposeConnection and
                                // must stay in step with it.
                                this.messaging.AdvertisementReceived += Messaging_AdvertisementReceived;
                                this.messaging.KeepAliveReceived += Messaging_KeepAliveReceived;
                                this.messaging.RadioBusyStateChanged += Messaging_BusyStateChanged;

                                // The status is only logged. A null result gives a warning, but
                                // initialization still counts as successful.
                                var status = await this.messaging.GetDeviceStatus(linkedCts.Token);
                                if (status != null)
                                    log.Info(m => m("Sylenix Combined Reader - Device status: {0}", JsonConvert.SerializeObject(status)));
                                else log.Warn("Unable to get device status");
                            }
                        }
                        catch (Exception e)
                        {
                            // Any failure after the probe, including cancellation of the linked
                            // token during GetDeviceStatus, tears the connection down so the
                            // method returns false instead of throwing.
                            log.Warn(m => m("Error initialising connection: {0}", e.Message));
                            DisposeConnection();
                        }
                    }
                }
            }

            return this.IsConnected;
        }

        public async Task SetDeviceLogLevel(Microsoft.Extensions.Logging.LogLevel logLevel, CancellationToken cancellationToken)
        {
            if (this.messaging != null)
            {
                await this.messaging.EnableLogging(logLevel, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                log.Warn("Reader not initialized, cannot set device log level. Call TryInitialize() first.");
                throw new InvalidOperationException("Reader not initialized, cannot set device log level. Call TryInitialize() first.");
            }
        }

        protected override IBluetoothSession CreateBluetoothSession(string serialNo, ulong bluetoothAddress)
        {
            // The session keeps this reference. If the reader later disposes or replaces its
            // messaging instance, the session is not updated, and before TryInitialize it receives
            // null.
            return new Nrf52BluetoothSession(ID, this.messaging, serialNo, bluetoothAddress);
        }

        /// <summary>
        /// Throws when uninitialized even if the scan state would not change, because the null
        /// check comes first. Nothing happens unless the derived scan states differ. For example,
        /// going from Discovery to PollUsingMacAddress sends StopScan and then StartScan with the
        /// EPD's address. Scan states outside the three handled modes neither stop nor start a
        /// scan.
        /// </summary>
        protected override async Task OnStateChanged(BluetoothReaderState oldState, BluetoothReaderState newState, CancellationToken cancellationToken)
        {
            using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cts.Token))
            {
                if (this.messaging != null)
                {
                    var oldScanState = oldState.ToScanState();
                    var newScanState = newState.ToScanState();

                    log.Debug(m => m("Bluetooth state changed from {0} to {1}. (oldScanState: {2}, newScanState: {3})", oldState, newState, oldScanState, newScanState));

                    if (oldScanState != newScanState)
                    {
                        switch (oldScanState)
                        {
                            case Discovery.ScanState.Discovery:
                            case Discovery.ScanState.PollUsingMacAddress:
                            case Discovery.ScanState.PollUsingServiceData:
                                await this.messaging.StopScan(linkedCts.Token).ConfigureAwait(false);
                                break;
                        }

                        switch (newScanState)
                        {
                            case Discovery.ScanState.Discovery:
                                // Start Discovery mode using the typical filters and max RSSI filter
                                var maxRssiFilter = GetMaxRssiFilter();

                                // An empty address list and a single manufacturer data filter,
                                // unlike PollUsingMacAddress, which passes the EPD's address and
                                // no filters.
                                await this.messaging
                                    .StartScan(
                                        new List<byte>(),
                                        maxRssiFilter,
                                        new List<MessagingInterop.ScanFilter>(
                                            new[] {
                                                new MessagingInterop.ScanFilter(
                                                    0x02ff,
                                                    0x50,
                                                    "PM1630",
                                                    0x2350
                                                    )
                                            }
                                        ),
                                        linkedCts.Token)
                                    .ConfigureAwait(false); break;

                            // With a null Epd, the old scan has already been stopped, so the
                            // reader is left with no scan and only a warning is logged.
                            case Discovery.ScanState.PollUsingMacAddress:
                                // Start Polling mode, by Mac address

                                if (this.Epd != null)
                                {
                                    await this.messaging
                                        .StartScan(
                                            this.Epd.BluetoothAddress.ToMacAddressBytes().ToList(),
                                            0,
                                            new List<MessagingInterop.ScanFilter>(),
                                            linkedCts.Token)
                                        .ConfigureAwait(false);
                                }
                                else log.Warn("Unable to start poll scanning when EPD is null.");
                                break;

                            // Uses the same manufacturer filter as Discovery plus a second filter
                            // built from one value, with no RSSI limit.
                            case Discovery.ScanState.PollUsingServiceData:
                                // Start Polling mode, by Service Data
                                await this.messaging
                                    .StartScan(
                                        new List<byte>(),
                                        0,
                                        new List<MessagingInterop.ScanFilter>(
                                            new[] {
                                                new MessagingInterop.ScanFilter(
                                                    0x02ff,    // Manufacturer Data Type
                                                    0x50,      // Manufacturer Data Len
                                                    "PM1630",  // Manufacturer PropName for the device's unique Serial Number 
                                                    0x2350     // The Model Type
                                                    ),
                                                new MessagingInterop.ScanFilter(
                                                    0x0315
                                                    )
                                            }
                                        ),
                                        linkedCts.Token)
                                    .ConfigureAwait(false); break;
                        }
                    }
                }
                else
                {
                    log.Warn("Reader not initialized, cannot change scan state. Call TryInitialize() first.");
                    throw new InvalidOperationException("Reader not initialized, cannot change scan state. Call TryInitialize() first.");
                }
            }
        }

        /// <summary>
        /// The handler is async void, so an exception cannot propagate to whoever raised the event;
        /// it is caught and logged here.
        /// </summary>
        private async void Messaging_BusyStateChanged(object sender, bool isBusy)
        {
            try
            {
                await SetInCommandState(isBusy, CancellationToken.None).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                log.Error(m => m($"An error occurred when handling the busy state changed event."), e);
            }
        }

        /// <summary>
        /// Entering the busy state adds InCommand immediately, but leaving it only clears the flag
        /// and resets the sliding task. If busy arrives again before the task's handler runs,
        /// isInCommand is true and the handler skips the removal.
        /// </summary>
        internal async Task SetInCommandState(bool inCommandState, CancellationToken cancellationToken)
        {
            if (inCommandState)
            {
                // The flag is set before the await, so an idle event arriving during AddState is
                // not overwritten with true.
                this.isInCommand = true;
                await AddState(BluetoothReaderState.InCommand, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                this.isInCommand = false;
                // Once disposal has started, the sliding task is being or has been disposed, so it
                // is not reset.
                if (this.disposalState == DisposalState.NotDisposed)
                {
                    this.outOfCommandSlidingTask.Reset();
                }
            }
        }

        private void OutOfCommandSlidingTask_Elapsed()
        {
            // Checked again because the radio may have reported busy after the reset. RemoveState
            // runs on its own task with its own error logging because this callback is
            // synchronous.
            if (!this.isInCommand)
            {
                Task.Run(async () =>
                {
                    try
                    {
                        await RemoveState(BluetoothReaderState.InCommand, CancellationToken.None).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        log.Error(m => m($"An error occurred when handling the out-of-command sliding task elapsed event."), e);
                    }
                });
            }
        }

        private void Messaging_KeepAliveReceived(object sender, EventArgs e)
        {
            // Keep-alive packets are forwarded only while the Connected flag is set and an EPD is
            // known; otherwise they are dropped.
            if (this.State.HasFlag(BluetoothReaderState.Connected) && this.Epd != null)
            {
                this.KeepAlive(this.Epd);
            }
        }

        private void Messaging_AdvertisementReceived(object sender, BluetoothScanResult e)
        {
            // Every advertisement goes to the base class together with the current Epd, which may
            // be null, for example during discovery.
            this.ProcessScanResult(e, this.Epd);
        }

        /// <summary>
        /// Probes in two steps: a check that needs no port access, then a temporary SerialPort
        /// opened at the same baud rate with DTR enabled, from which the reader info is read. Only
        /// the Nrf52Reader type is accepted, and a null info counts as no. The using declaration
        /// disposes the temporary port when the method returns, before TryInitialize opens its own
        /// controller. Any exception, including cancellation, yields false with a warning.
        /// </summary>
        private async Task<bool> CheckIsValidReader(CancellationTokenSource linkedCts)
        {
            try
            {
                if (!CombinedReader.IsCombinedReader(this.Port))
                {
                    return false;
                }

                using var port = new SerialPortWrapper(new System.IO.Ports.SerialPort(this.Port.Descriptor, BAUD_RATE) { DtrEnable = true });
                port.Open();

                var readerInfo = await CombinedReader.GetReaderInfo(this.Port, port, linkedCts.Token).ConfigureAwait(false);
                var isValidReader = readerInfo?.ReaderType == CombinedReaderType.Nrf52Reader;
                return isValidReader;
            }
            catch (Exception e)
            {
                log.Warn(m => m("Unable to determine if port {0} is a reader. {1}", this.Port, e.Message));
                return false;
            }
        }

        /// <summary>
        /// Handlers are detached before the messaging instance is disposed, and the messaging
        /// instance is disposed before the controller it wraps. Both fields are nulled, so calling
        /// this again is harmless.
        /// </summary>
        private void DisposeConnection()
        {
            if (this.messaging != null)
            {
                this.messaging.RadioBusyStateChanged -= Messaging_BusyStateChanged;
                this.messaging.AdvertisementReceived -= Messaging_AdvertisementReceived;
                this.messaging.KeepAliveReceived -= Messaging_KeepAliveReceived;

                this.messaging.Dispose();
                this.messaging = null;
            }

            this.connection?.Dispose();
            this.connection = null;
        }
    }
}
