/*
 * Turns BLE advertisements from the port's scan into frames for three announce providers, and
 * forwards each provider's BytesReceived to MonitoringStream_BytesReceived. StartReceiving and
 * StopReceiving only move SerialConnectionStatus. Each status change runs
 * OnSerialConnectionStatusChanged, which ends the previous session's scan and token and, on
 * Connected, starts a new scan and one reader task per provider. Each scanned packet is dropped as
 * a repeat or filtered by its leading ID bytes, then reframed as RSSI, address and payload and
 * queued to one provider. The readers pass decoded measurements to OnMeasurementReceived. Scan
 * errors set Faulted and restart receiving after a delay unless the session ends first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using Microsoft.Extensions.Logging;
using QualaNor.Providers;
using QualaNor.Providers.RadEye;
using QualaNor.Providers.RadFlash;
using QualaNor.Providers.TruDose;
using Sylenix.IO.Ports.ComPort;
using Sylenix.Logging;
using Sylenix.CS.Universal.Caching;
using Sylenix.CS.Universal.Converters;
using System.Linq;
using BraviTra.ComPort.Bluetooth;
using Plugin.BluetoothLE;
using QualaNor.Providers.Abstractions;
using BraviTra.Reader.Bluetooth.Extensions;
using BraviTra.Telemetry.Bluetooth.Models;

namespace BraviTra.Telemetry.Bluetooth
{
    public class BluetoothReceiver : TelemetryReceiver
    {
        /// <summary>
        /// Wait before a faulted scan is restarted. The wait uses connectedCts's token, so a status
        /// change during it cancels the restart.
        /// </summary>
        private static readonly TimeSpan SCAN_ERROR_RETRY_INTERVAL = TimeSpan.FromSeconds(5);
        /// <summary>
        /// How long a device's latest payload stays cached for IsDuplicate.
        /// </summary>
        private static readonly TimeSpan DUPLICATE_DATA_TIMEOUT = TimeSpan.FromSeconds(60);
        /// <summary>
        /// Set by StartReceiving when the adapter reports power state. StopReceiving also acts when
        /// this is non-null, even if the status never reached Connected.
        /// </summary>
        private IDisposable? statusChangedSubscription = null;
        /// <summary>
        /// Handle of the running scan; disposing it ends delivery to OnScanNext.
        /// </summary>
        private IDisposable? scanningObservable = null;
        private readonly AnnounceProvider truDoseAnnounceProvider;
        private readonly AnnounceProvider radEyeAnnounceProvider;
        private readonly AnnounceProvider radFlashAnnounceProvider;
        /// <summary>
        /// Keyed by the device address as decimal text, holding the hex text of that device's
        /// latest payload.
        /// </summary>
        private readonly InMemoryCacheClient<string, string> duplicateDataCache = null;
        /// <summary>
        /// Exists only for one Connected period. OnScanError waits on its token, so a retry
        /// scheduled in one session cannot restart receiving after the status has changed.
        /// </summary>
        private CancellationTokenSource? connectedCts = null;

        private static ILogger log => LogHelper.GetLogger<BluetoothReceiver>();

        public BluetoothReceiver(Port port)
            : base(port)
        {
            // This runs after the base constructor. A null port is rejected too, with an empty
            // type name in the message.
            if (!(port is BluetoothPort))
            {
                throw new ArgumentException($"A {nameof(BluetoothReceiver)} cannot be constructed with a {port?.GetType().FullName} parameter.", nameof(port));
            }

            truDoseAnnounceProvider = new TruDoseAnnounceProvider();
            radEyeAnnounceProvider = new RadEyeAnnounceProvider();
            radFlashAnnounceProvider = new RadFlashAnnounceProvider();

            // All three providers share one handler, so bytes from every device family reach
            // MonitoringStream_BytesReceived.
            truDoseAnnounceProvider.BytesReceived += MonitoringStream_BytesReceived;
            radEyeAnnounceProvider.BytesReceived += MonitoringStream_BytesReceived;
            radFlashAnnounceProvider.BytesReceived += MonitoringStream_BytesReceived;

            // Every status change runs OnSerialConnectionStatusChanged, which starts scanning and
            // the provider readers on Open and cancels any pending scan retry and scan otherwise.
            this.AttachPropertyChanged<BluetoothReceiver>(m => m.SerialConnectionStatus, this.OnSerialConnectionStatusChanged);

            duplicateDataCache = new InMemoryCacheClient<string, string>();
        }

        public override void Dispose()
        {
            log.Debug(m => m("Disposing Bluetooth telemetry receiver on {0}...", DisplayName));

            base.Dispose();

            this.DetachPropertyChanged<BluetoothReceiver>(m => m.SerialConnectionStatus, this.OnSerialConnectionStatusChanged);

            truDoseAnnounceProvider.BytesReceived -= MonitoringStream_BytesReceived;
            radEyeAnnounceProvider.BytesReceived -= MonitoringStream_BytesReceived;
            radFlashAnnounceProvider.BytesReceived -= MonitoringStream_BytesReceived;

            truDoseAnnounceProvider.Dispose();
            radEyeAnnounceProvider.Dispose();
            radFlashAnnounceProvider.Dispose();

            log.Debug(m => m("Disposed Bluetooth telemetry receiver on {0}.", DisplayName));
        }

        public BluetoothPort BluetoothPort => (BluetoothPort) Port;

        /// <summary>
        /// Scanning is not started here; it starts when the status change to Connected reaches
        /// OnSerialConnectionStatusChanged. If the adapter reports power state, Connected waits for
        /// PoweredOn, and PoweredOff sets Disconnected. Otherwise Connected is set at once. The
        /// returned task is always already complete.
        /// </summary>
        public override Task StartReceiving(CancellationToken cancellationToken)
        {
            try
            {
                // While Connected this does nothing, so a repeated call adds no second adapter
                // subscription.
                if (SerialConnectionStatus != ConnectionStatus.Connected)
                {
                    log.Debug(m => m("Opening connection to BLE on port {0}...", DisplayName));

                    SerialConnectionStatus = ConnectionStatus.Connecting;

                    if (BluetoothPort.Adapter.IsAdapterStatusSupported())
                    {
                        statusChangedSubscription = BluetoothPort.Adapter.WhenStatusChanged().Subscribe(e =>
                        {
                            if (e == AdapterStatus.PoweredOn)
                            {
                                SerialConnectionStatus = ConnectionStatus.Connected;
                            }
                            else if (e == AdapterStatus.PoweredOff)
                            {
                                SerialConnectionStatus = ConnectionStatus.Disconnected;
                            }
                        });
                    }
                    else
                    {
                        SerialConnectionStatus = ConnectionStatus.Connected;
                    }

                    log.Debug(m => m("Opened connection to BLE on port {0}.", DisplayName));
                }
            }
            catch (Exception ex)
            {
                log.Error(m => m("Could not open connection to BLE on {0}.", DisplayName), ex);
                // Any failure, including one from the adapter calls, leaves the status
                // Disconnected. That status change cancels a pending retry.
                SerialConnectionStatus = ConnectionStatus.Disconnected;
            }

            return Task.CompletedTask; ;
        }

        public override Task StopReceiving(CancellationToken cancellationToken)
        {
            // A held adapter subscription is released too while the adapter is off or not yet on,
            // so powering it on after the stop starts no scan.
            if (SerialConnectionStatus == ConnectionStatus.Connected || statusChangedSubscription != null)
            {
                log.Debug(m => m("Stopping receiving data from {0}...", DisplayName));

                // Leaving Connected makes each provider reader loop stop at its next status check.
                // The status handler runs here and again at Disconnected.
                SerialConnectionStatus = ConnectionStatus.Disconnecting;

                statusChangedSubscription?.Dispose();
                statusChangedSubscription = null;
                scanningObservable?.Dispose();

                SerialConnectionStatus = ConnectionStatus.Disconnected;

                log.Debug(m => m("Stopped receiving data from port {0}.", DisplayName));
            }

            return Task.CompletedTask;
        }

        public override Task<bool> TryInitialize(CancellationToken token)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// The teardown runs first on every change, so at most one scan and one token belong to the
        /// current session. Only Connected builds a new session. The providers are cleared before
        /// the scan starts feeding them through OnScanNext. A failure during setup goes to
        /// OnScanError, whose token check passes because connectedCts already exists, so setup is
        /// retried after the retry interval.
        /// </summary>
        private void OnSerialConnectionStatusChanged(object? sender, PropertyChangedEventArgs args)
        {
            try
            {
                log.Debug(m => m("BLE connection status on {0} has changed to {1}.", DisplayName, SerialConnectionStatus));

                // Cancelling wakes any OnScanError still waiting on the old token, and that call
                // then skips its restart.
                connectedCts?.Cancel();
                connectedCts?.Dispose();
                connectedCts = null;
                // The previous session's scan is released too, so an adapter that goes off and on
                // again gets one new scan instead of another one beside the old.
                scanningObservable?.Dispose();
                scanningObservable = null;

                if (SerialConnectionStatus == ConnectionStatus.Connected)
                {
                    try
                    {
                        connectedCts = new();

                        truDoseAnnounceProvider.Clear();
                        radEyeAnnounceProvider.Clear();
                        radFlashAnnounceProvider.Clear();

                        TelemetryReceiverStatus = TelemetryReceiverStatus.Waiting;

                        scanningObservable = BluetoothPort.Scan(
                            OnScanNext,
                            OnScanError,
                            OnScanCompleted
                        );

                        StartStreamDeserializing(truDoseAnnounceProvider);
                        StartStreamDeserializing(radEyeAnnounceProvider);
                        StartStreamDeserializing(radFlashAnnounceProvider);
                    }
                    catch (Exception ex)
                    {
                        OnScanError(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(m => m("An error occurred when processing the OnSerialConnectionStatusChanged event handler {0}.", DisplayName), ex);
            }
        }

        /// <summary>
        /// Being async void, no exception can reach the caller, so all are caught here. A
        /// TaskCanceledException from the delay means the session ended during the wait and is
        /// ignored.
        /// </summary>
        private async void OnScanError(Exception exception)
        {
            try
            {

                log.Error(m => m("An error has occurred when scanning for advertisements on {0}.", DisplayName), exception);

                TelemetryReceiverStatus = TelemetryReceiverStatus.Faulted;

                // A null connectedCts means no Connected session exists. Faulted is still set, but
                // no restart is scheduled.
                if (connectedCts?.Token is CancellationToken token)
                {
                    log.Debug(m => m("Will attempt to resolve scan error by restarting the receiving process on {0} in a few seconds...", DisplayName));

                    // Example: an error while Connected restarts receiving about 5 seconds later.
                    // If the status changes within those 5 seconds, the delay throws and nothing
                    // restarts.
                    await Task.Delay(SCAN_ERROR_RETRY_INTERVAL, token).ConfigureAwait(false);

                    log.Debug(m => m("Restarting the receiving process on {0} now.", DisplayName));

                    // StopReceiving acts when the status is Open (or an adapter subscription is
                    // held), and StartReceiving only when the status is not Open. Together they
                    // re-drive the status so that a new scan starts.
                    await StopReceiving(token).ConfigureAwait(false);

                    await StartReceiving(token).ConfigureAwait(false);
                }
            }
            catch (TaskCanceledException) { }
            catch (Exception ex)
            {
                log.Error(m => m("An error occurred when handling the scan error on {0}.", DisplayName), ex);
            }
        }

        /// <summary>
        /// A scan that ends without error sets None and schedules no new scan.
        /// </summary>
        private void OnScanCompleted()
        {
            log.Debug(m => m("Scanning for advertisements on {0} has completed.", DisplayName));

            TelemetryReceiverStatus = TelemetryReceiverStatus.None;
        }

        /// <summary>
        /// Needs more than 4 bytes of manufacturer data. BitConverter reads ushorts in host byte
        /// order. Bytes 0-1 give manufacturerId, bytes 2-3 give productId, and byte 3 alone is
        /// compared with RADFLASH_PRODUCT_ID.
        /// </summary>
        private void OnScanNext(IScanResult scanResult)
        {
            byte[] receivedData = scanResult.AdvertisementData?.ManufacturerData;

            if (receivedData != null && receivedData.Length > 4)
            {
                var btAddress = scanResult.GetBluetoothAddress();

                // The repeat check runs on raw data before the ID filter, so packets from
                // unrelated devices also enter the cache.
                if (!IsDuplicate(btAddress, receivedData)) 
                {
                    // Example: on a little-endian host, data starting 01 01 gives 0x0101, which
                    // equals TRUDOSE_BUSINESS_AND_PRODUCT_ID.
                    ushort manufacturerId = BitConverter.ToUInt16(receivedData, 0);
                    ushort productId = BitConverter.ToUInt16(receivedData, 2);
                    byte radFlashId = receivedData[3];

                    if (manufacturerId == BluetoothConstants.BRIMEREL_MANUFACTURER_ID || manufacturerId == BluetoothConstants.TRUDOSE_BUSINESS_AND_PRODUCT_ID || manufacturerId == BluetoothConstants.RADEYE_BUSINESS_AND_PRODUCT_ID || (manufacturerId == BluetoothConstants.SILABS_MANUFACTURER_ID && radFlashId == BluetoothConstants.RADFLASH_PRODUCT_ID))
                    {
                        log.Trace(m => m("Received bluetooth data: {0}", HexConverter.ToString(receivedData)));

                        if (manufacturerId == BluetoothConstants.TRUDOSE_BUSINESS_AND_PRODUCT_ID || manufacturerId == BluetoothConstants.RADEYE_BUSINESS_AND_PRODUCT_ID || manufacturerId == BluetoothConstants.SILABS_MANUFACTURER_ID && radFlashId == BluetoothConstants.RADFLASH_PRODUCT_ID)
                        {
                            // In these three families the leading two bytes are the ID itself.
                            // They become productId for the provider choice and are cut from the
                            // payload.
                            productId = manufacturerId;
                            receivedData = receivedData.Skip(2).ToArray();
                        }
                        else
                        {
                            // The remaining Brimerel-manufacturer packets have a 4-byte header,
                            // which is removed.
                            receivedData = receivedData.Skip(4).ToArray();
                        }

                        // GetBytes on the ulong gives 8 bytes in host order. On a little-endian
                        // host the first 6 are the low-order bytes, and reversing puts the most
                        // significant first: address 0x112233445566 yields 11 22 33 44 55 66.
                        var bleAddress = BitConverter.GetBytes(btAddress).Take(6).Reverse();

                        // The frame is one byte of absolute RSSI, six address bytes, then the
                        // trimmed payload. For example, an RSSI of -67 becomes 0x43.
                        var bleFrame = new byte[] { (byte) Math.Abs(scanResult.Rssi) }.Concat(bleAddress).Concat(receivedData).ToArray();

                        // The TruDose and SILABS values pick their own providers, and every other
                        // value goes to RadEye. For Brimerel packets productId is still the value
                        // read from bytes 2-3.
                        var provider = productId switch
                        {
                            BluetoothConstants.TRUDOSE_BUSINESS_AND_PRODUCT_ID => truDoseAnnounceProvider,
                            BluetoothConstants.SILABS_MANUFACTURER_ID          => radFlashAnnounceProvider,
                            _                                                  => radEyeAnnounceProvider,
                        };
                        log.Trace(m => m("Enqueue bluetooth data: {0}", HexConverter.ToString(bleFrame)));
                        provider.Enqueue(bleFrame);
                    }
                }
                else
                {
                    log.Trace(m => m("Ignoring duplicate packet for {0}. {1}", btAddress, HexConverter.ToString(receivedData)));
                }
            }
        }

        /// <summary>
        /// Starts a fire-and-forget reader that loops while the status is Connected. The status is
        /// checked only between reads, each awaited without a cancellation token. When the loop
        /// ends or throws, the status becomes None; errors are logged and not rethrown.
        /// </summary>
        private void StartStreamDeserializing(AnnounceProvider announceProvider)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    try
                    {
                        log.Debug(m => m("{0} provider has started processing data stream from port {1}.", announceProvider.DisplayName, DisplayName));

                        while (SerialConnectionStatus == ConnectionStatus.Connected)
                        {
                            // Results that are not MeasurementReceivedEventArgs, null included,
                            // are skipped and the loop reads again.
                            if (await announceProvider.ReadAsync(CancellationToken.None).ConfigureAwait(false) is MeasurementReceivedEventArgs args)
                            {
                                await OnMeasurementReceived(args);
                            }
                        }
                    }
                    finally
                    {
                        log.Debug(m => m("{0} provider has stopped processing data stream from port {1}.", announceProvider.DisplayName, DisplayName));
                        TelemetryReceiverStatus = TelemetryReceiverStatus.None;
                    }
                }
                catch (Exception ex)
                {
                    log.Error(m => m("Failed to deserialize stream from serial port {0} with the {1} provider.", DisplayName, announceProvider.DisplayName), ex);
                }
            });
        }

        /// <summary>
        /// Example for one address: payload P1 first seen is stored and returns false. P1 again
        /// within 60 seconds returns true. P2 then returns false and replaces P1. P2 after its
        /// entry expires returns false and is cached again.
        /// </summary>
        private bool IsDuplicate(ulong address, byte[] data)
        {
            bool isDuplicate = false;
            var canBeCached = false;
            var key = $"{address}";
            var currentMeasurement = HexConverter.ToString(data);
            // A changed payload replaces the cached one, so only repeats of the latest payload are
            // duplicates.
            var dataIsCached = duplicateDataCache.TryGet(key, out var latestMeasurement);

            isDuplicate = dataIsCached && latestMeasurement == currentMeasurement;
            canBeCached = !isDuplicate && !string.IsNullOrEmpty(currentMeasurement);

            if (canBeCached)
            {
                // The entry expires a fixed 60 seconds after its payload is cached, and repeat
                // packets do not extend it.
                duplicateDataCache.UpdateOrCreate(key, (_, _) => currentMeasurement, DateTime.UtcNow.Add(DUPLICATE_DATA_TIMEOUT));
            }
            
            return isDuplicate;
        }
    }
}
