/*
 * Drives a serial-attached BleuIO dongle as a Bluetooth LE adapter by exchanging AT commands over
 * a port and turning its JSON scan output into scan results. Two background loops move the bytes:
 * the read loop copies port data into byteChannel, which a ResponseProducer turns into command
 * responses and scan responses, and the write loop drains transmitStream onto the port.
 * WhenRadioReady opens the port, checks the firmware and sends the setup commands under
 * statusLock, and Scan builds on it by starting a scanner and caching advertisements per address.
 * Every command funnels through SendCommandWithTimeout, which holds sendCommandLock while it
 * queues the command and filters the responses that belong to it. Status, IsScanning,
 * AdvertismentFilter and the current serial port controller are shared by all of these paths.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Sylenix;
using Sylenix.CS.Universal.Caching;
using Sylenix.CS.Universal.Classes.Async;
using Sylenix.CS.Universal.Policies;
using Sylenix.CS.Universal.Tasks;
using Sylenix.IO.Bluetooth.Interfaces;
using Sylenix.IO.Ports.ComPort;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Plugin.BluetoothLE;
using BraviTra.Reader.Bluetooth.BleuIo.Constants;
using BraviTra.Reader.Bluetooth.BleuIo.Internal;
using BraviTra.Reader.Bluetooth.BleuIo.Reponses;
using BraviTra.Reader.Extensions;
using ResponseType = Sylenix.IO.Bluetooth.BleuIo.Internal.ResponseType;
using AdvertisementType = Sylenix.IO.Bluetooth.BleuIo.Reponses.AdvertisementType;
using BleuIoEvent = Sylenix.IO.Bluetooth.BleuIo.Constants.BleuIoEvent;
using InternalScanRecord = Sylenix.IO.Bluetooth.BleuIo.Internal.InternalScanRecord;

namespace BraviTra.Reader.Bluetooth.BleuIo
{
    /// <summary>
    /// The adapter lives from construction to Dispose, and cts is cancelled once, in Dispose. That
    /// ends the response producer, both port loops and any command waiting on the adapter token.
    /// </summary>
    public class BleuIoAdapter : AbstractAdapter, IDisposable
    {
        /// <summary>
        /// This span is added to the current UTC time each time an address is seen, so a cache
        /// entry lasts 30 seconds past the device's latest advertisement.
        /// </summary>
        private static readonly TimeSpan DEVICE_CACHE_TIMEOUT = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Delay given to the silence watchdog in Scan; each received advertisement resets it.
        /// </summary>
        private static readonly TimeSpan SCAN_SILENCE_TIMEOUT = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Reply timeout for the cancel-connect and unpair commands sent while recovering from scan
        /// silence.
        /// </summary>
        private static readonly TimeSpan READ_TIMEOUT = TimeSpan.FromMilliseconds(1200);
        /// <summary>
        /// Serves two purposes. It is the capacity of both channels, where it counts queued arrays,
        /// and it is the size in bytes of the serial read buffer.
        /// </summary>
        private static int BUFFER_SIZE_BYTES = 255;
        private static readonly TimeSpan COMMAND_TIMEOUT = TimeSpan.FromMilliseconds(1500);

        /// <summary>
        /// Built on each access, so every message carries the port descriptor as a prefix.
        /// </summary>
        private ILogger log => LogHelper.GetLogger<BleuIoAdapter>().WithFormat(port.Descriptor + " | {0}");

        /// <summary>
        /// StopScan pushes into this subject, and each active Scan subscription completes when it
        /// fires.
        /// </summary>
        private readonly Subject<bool> scanSubject = new Subject<bool>();
        /// <summary>
        /// Adapter-wide token, cancelled only by Dispose. It is passed to the loops, the producer
        /// and all setup and scan commands.
        /// </summary>
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        private readonly Port port;
        private SerialPortController currentSerialPortController;
        /// <summary>
        /// Keyed by Bluetooth address, so repeated advertisements from one device update a single
        /// AdvertisementData instead of creating new ones.
        /// </summary>
        private readonly InMemoryCacheClient<ulong, AdvertisementData> advertisementCache = new InMemoryCacheClient<ulong, AdvertisementData>();

        /// <summary>
        /// Number of silence restarts allowed before the watchdog stops retrying the scan and
        /// resets the radio hardware.
        /// </summary>
        private const int SILENCE_RESTART_MAX_ATTEMPTS = 10;
        /// <summary>
        /// Wraps every attempt in SendCommandWithTimeout; each attempt reports success or failure
        /// through its bool result.
        /// </summary>
        private readonly RetryPolicy commandRetryPolicy = new RetryPolicy(3, TimeSpan.FromMilliseconds(1000));
        /// <summary>
        /// Compared with the version parsed from ATI. The Pro minimum below applies instead when
        /// any ATI response mentions BleuIO Pro.
        /// </summary>
        private readonly Version MINIMUM_FIRMWARE_VERSION = new Version(2, 2, 1);
        private readonly Version MINIMUM_PRO_FIRMWARE_VERSION = new Version(1, 0, 3);

        /// <summary>
        /// Filled with command text by SendCommandWithTimeout and emptied by the write loop.
        /// </summary>
        private readonly Channel<byte[]> transmitStream;
        /// <summary>
        /// Filled by the read loop with raw chunks and drained only by responseProducer.Process.
        /// </summary>
        private readonly Channel<byte[]> byteChannel;
        private readonly ResponseProducer responseProducer;

        /// <summary>
        /// Sent in this order after the firmware check. The first one that is not acknowledged
        /// stops the rest and fails the setup.
        /// </summary>
        private readonly string[] SETUP_COMMANDS = new[] { "ATE0", "ATV1", "AT+CENTRAL", "AT+SECLVL=1", "AT+GAPIOCAP=2", "AT+SHOWRSSI=1", "ATA0", "ATDS0" };

        /// <summary>
        /// Held for a whole command exchange, from clearing stale responses to reading the last
        /// response. This keeps the replies of two commands from mixing on the shared response
        /// channel.
        /// </summary>
        private readonly Sylenix.CS.Universal.Classes.Async.AsyncLock sendCommandLock = new();
        /// <summary>
        /// During setup this lock is taken before sendCommandLock, never the other way round. It
        /// stops Scan and WhenStatusChanged from opening the port at the same time.
        /// </summary>
        private readonly Sylenix.CS.Universal.Classes.Async.AsyncLock statusLock = new();

        /// <summary>
        /// No port connection is made here. The port is opened lazily, the first time
        /// WhenRadioReady runs while Status is not PoweredOn.
        /// </summary>
        public BleuIoAdapter(Port port, IBluetoothSettings bluetoothSettings)
        {
            this.port = port ?? throw new ArgumentNullException(nameof(port));
            this.bluetoothSettings = bluetoothSettings;
            // Single reader and single writer match the one read loop, one producer and one write
            // loop per channel. DropOldest makes a full channel discard its oldest entry instead
            // of blocking the writer.
            var channelOptions = new BoundedChannelOptions(BUFFER_SIZE_BYTES)
            {
                AllowSynchronousContinuations = false,
                SingleReader = true,
                SingleWriter = true,
                FullMode = BoundedChannelFullMode.DropOldest
            };
            byteChannel = Channel.CreateBounded<byte[]>(channelOptions);
            transmitStream = Channel.CreateBounded<byte[]>(channelOptions);
            responseProducer = new ResponseProducer(null);

            // Runs for the adapter's lifetime. Once Process stops, through cancellation or an
            // error, nothing consumes byteChannel and no further responses reach commands or
            // scanners.
            Task.Run(async () =>
            {
                try
                {
                    await responseProducer.Process(byteChannel.Reader, cts.Token).ConfigureAwait(false);
                }
                catch (TaskCanceledException)
                {
                }
                catch (Exception e)
                {
                    log.Error("An error occurred when producing responses from the byte channel. No more responses will be produced.", e);
                }
            });
        }
        public override string DeviceName => port.Name;
        public override AdapterStatus Status { get; protected set; } = AdapterStatus.PoweredOff;
        public override AdapterFeatures Features => AdapterFeatures.ViewPairedDevices | AdapterFeatures.LowPoweredScan;
        public override bool IsScanning { get; protected set; }
        public string AdvertismentFilter { get; internal set; }
        public IBluetoothSettings bluetoothSettings { get; }

        /// <summary>
        /// Cancels first so the loops and the producer wind down, then completes any active scan
        /// through StopScan, then releases the port controller.
        /// </summary>
        public void Dispose()
        {
            log.Debug("Disposing the BleuIO adapter...");

            // The check keeps a second Dispose call from cancelling or disposing the source again.
            if (!cts.IsCancellationRequested)
            {
                cts.Cancel();
                cts.Dispose();
            }

            if (IsScanning)
            {
                StopScan();
            }

            // The controller is null if WhenRadioReady never ran.
            currentSerialPortController?.Dispose();

            log.Debug("Disposed the BleuIO adapter.");
        }

        public override IObservable<IScanResult> Scan(ScanConfig config = null)
        {
            // IsScanning is set when the returned observable is subscribed, not when Scan is
            // called.
            if (IsScanning) throw new ArgumentException("There is already an active scan");

            return Observable.Create<IScanResult>(ob =>
            {
                // Each subscription first waits for WhenRadioReady, then switches to a scanner.
                // Advertisements are merged into advertisementCache and emitted as ScanResult
                // values.
                IsScanning = true;
                log.Debug("IsScanning is now true.");

                int silenceRestartAttempt = 0;
                SlidingTask silenceWatchDog = null;
                // The counter lets the watchdog escalate. On silent periods 1 to 10 it stops the
                // scan, cancels any connection, unpairs and starts scanning again, then resets the
                // watchdog. On the 11th silent period it resets the radio hardware instead.
                silenceWatchDog = new SlidingTask(() =>
                {
                    // Every received advertisement sets the counter back to zero, so only
                    // consecutive silent periods count towards the limit.
                    silenceRestartAttempt++;
                    if (silenceRestartAttempt > SILENCE_RESTART_MAX_ATTEMPTS)
                    {
                        log.Warn(m => m("The adapter is scanning, but no advertisements have been received after restarting the scanner {0} times. Resetting hardware.", SILENCE_RESTART_MAX_ATTEMPTS));
                        ResetRadio(currentSerialPortController);
                    }
                    else
                    {
                        log.Warn(m => m("The adapter is scanning, but no advertisements have been received for {0}. Resending 'start scan' command. (attempt: {1}/{2})", SCAN_SILENCE_TIMEOUT.ToFriendlyString(), silenceRestartAttempt, SILENCE_RESTART_MAX_ATTEMPTS));
                        // Runs off the watchdog callback so the command exchanges, which can take
                        // several timeouts, do not block it. A failure is only logged, and the
                        // watchdog is not reset.
                        Task.Run(async () =>
                        {
                            try
                            {
                                await SendStopScanCommand().ConfigureAwait(false);
                                await SendCommandAndWaitForAnyAck("AT+CANCELCONNECT", READ_TIMEOUT, cts.Token).ConfigureAwait(false);
                                await SendCommandAndWaitForAnyAck("AT+GAPUNPAIR", READ_TIMEOUT, cts.Token).ConfigureAwait(false);
                                await StartScanInternal().ConfigureAwait(false);
                                silenceWatchDog?.Reset();
                            }
                            catch (Exception e)
                            {
                                log.Error("An error occurred when resending the 'start scan' command.", e);
                            }
                        });
                    }
                }, SCAN_SILENCE_TIMEOUT);
                silenceWatchDog.Reset();

                // WhenRadioReady emits once. A false result yields no scanner and nothing is
                // emitted, while true produces one scanner whose advertisements flow through
                // Switch.
                var sub = WhenRadioReady()
                    .Where(success => success)
                    .Select(a => CreateScanner(config))
                    .Switch()
                    .Subscribe(advertisement =>
                    {
                        silenceWatchDog.Reset();
                        silenceRestartAttempt = 0;
                        // On CacheAction.Created a fresh AdvertisementData is made for the
                        // address. In both cases the raw data bytes are merged in, connectability
                        // and power are overwritten, and the expiry moves to now plus 30 seconds.
                        var ad = advertisementCache.UpdateOrCreate(advertisement.BluetoothAddress, (a, action) =>
                        {
                            if (action == CacheAction.Created)
                            {
                                a.Value = new AdvertisementData(advertisement.BluetoothAddress);
                            }

                            InternalScanRecord.Update(advertisement.DataBytes, a.Value);
                            // Only the two connectable advertisement types mark the device
                            // connectable. Any other type clears the flag, even if an earlier
                            // advertisement set it.
                            a.Value.IsConnectable = advertisement.type == AdvertisementType.ConnectableDirected || advertisement.type == AdvertisementType.ConnectableUndirected;
                            // The advertisement's rssi is stored in TxPower, and the ScanResult
                            // below takes its signal value from that field.
                            a.Value.TxPower = advertisement.rssi;
                            return a.Value;
                        }, DateTime.UtcNow.Add(DEVICE_CACHE_TIMEOUT));
                        // The first ScanResult argument is null; the signal value and the
                        // advertisement data both come from the cached entry.
                        var result = new ScanResult(null, ad.TxPower, ad);
                        ob.OnNext(result);
                    }, ob.OnError);

                // StopScan ends the scan from outside. This handler flips IsScanning, stops the
                // watchdog and the scanner chain, and completes the observer, which in turn runs
                // the teardown below.
                var stopSub = scanSubject.Subscribe(success =>
                {
                    IsScanning = false;
                    log.Debug("IsScanning is now false. This has been set because scanSubject has been observed.");
                    silenceWatchDog.Dispose();
                    sub?.Dispose();
                    ob.OnCompleted();
                });

                // The teardown is an async action that its caller does not await. It sends the
                // stop byte unless the adapter is already disposed, and its finally block clears
                // IsScanning and releases the watchdog and both subscriptions even if sending
                // fails.
                return async () =>
                {
                    try
                    {
                        try
                        {
                            if (cts.IsCancellationRequested)
                            {
                                return;
                            }

                            log.Debug(m => m("Stopping scan on {0} because the scan observable is being disposed.", port));
                            // Sends the same single control character as SendStopScanCommand.
                            // SendCommand returns once it is queued, without waiting for any
                            // reply.
                            await SendCommand("\x03", cts.Token).ConfigureAwait(false);
                        }
                        finally
                        {
                            IsScanning = false;
                            log.Debug("IsScanning is now false. This has been set because the Scan observable has completed.");
                            silenceWatchDog.Dispose();
                            sub.Dispose();
                            stopSub.Dispose();
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error(m => m("Unable to stop scanning."), e);
                    }
                };

            });
        }

        /// <summary>
        /// Each subscriber gets Unknown at once. After WhenRadioReady has run the setup if needed,
        /// it then gets the current Status, whether setup succeeded or not. Completion of the
        /// readiness check is not forwarded, so no further values follow.
        /// </summary>
        public override IObservable<AdapterStatus> WhenStatusChanged() =>
            Observable.Create<AdapterStatus>(ob =>
                {
                    var sub = WhenRadioReady().Subscribe(success => ob.OnNext(Status), ob.OnError);
                    return () => sub.Dispose();
                })
                .StartWith(AdapterStatus.Unknown);

        public override IObservable<Plugin.BluetoothLE.Server.IGattServer> CreateGattServer()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// With no active Scan subscription the value is dropped and nothing happens.
        /// </summary>
        public override void StopScan()
        {
            scanSubject.OnNext(false);
        }

        /// <summary>
        /// Runs in the background and returns at once. It ends any scan, sends ATR, waits
        /// COMMAND_TIMEOUT, disposes the given controller and sets Status to PoweredOff. The next
        /// WhenRadioReady then opens a new controller and runs the whole setup again.
        /// </summary>
        private void ResetRadio(SerialPortController serialPortController)
        {
            log.Warn(m => m("Resetting radio hardware"));

            Task.Run(async () =>
            {
                try
                {
                    // Stop scanning
                    if (IsScanning)
                    {
                        StopScan();
                    }

                    await SendCommand("ATR", cts.Token).ConfigureAwait(false);
                    // SendCommand only queues ATR, so this wait gives the write loop time to put
                    // it on the port before the controller is disposed.
                    await Task.Delay(COMMAND_TIMEOUT).ConfigureAwait(false);
                    serialPortController?.Dispose();
                    Status = AdapterStatus.PoweredOff;
                }
                catch (Exception e)
                {
                    log.Error(m => m("Unable to reset radio"), e);
                }
            });

        }

        /// <summary>
        /// A cold observable: every subscription runs the check. While Status is PoweredOn it
        /// returns true without touching the hardware. Otherwise it replaces the controller, opens
        /// the port, starts both loops, stops any scan, checks the firmware, sends SETUP_COMMANDS
        /// and unpairs connected devices. It sets PoweredOn only if the port opened, the firmware
        /// passed and every setup command was acknowledged.
        /// </summary>
        private IObservable<bool> WhenRadioReady()
        {
            return Observable.FromAsync(async ct =>
            {
                bool connected = true;
                var isFirmwareUpToDate = false;

                // Holding the lock through the whole setup makes a concurrent subscriber wait,
                // then see PoweredOn instead of opening the port a second time.
                using (await statusLock.LockAsync(cts.Token).ConfigureAwait(false))
                {
                    if (Status != AdapterStatus.PoweredOn)
                    {
                        var serialPortController = new SerialPortController(port);
                        // The previous controller is disposed before the new one opens. The old
                        // write loop also stops taking commands once its identity check sees the
                        // new controller.
                        currentSerialPortController?.Dispose();
                        currentSerialPortController = serialPortController;
                        try
                        {
                            serialPortController.Open();
                            await Task.Delay(100, cts.Token).ConfigureAwait(false);
                            StartReadTask(serialPortController);
                            StartWriteTask(serialPortController);
                        }
                        catch (Exception e)
                        {
                            log.Error(m => m("Unable to open serial port {0} for use with BleuIoDevice", port.Descriptor), e);
                            connected = false;
                        }

                        if (connected)
                        {
                            log.Debug(m => m("Stopping scan on {0} as part of the setup process.", port));
                            // Any scan left running on the dongle is stopped before the firmware
                            // check reads responses. The command is only queued, not acknowledged.
                            await SendCommand("\x03", cts.Token).ConfigureAwait(false);

                            // Send setup commands
                            var firmwareVersionIsValid = await CheckFirmwareVersion().ConfigureAwait(false);
                            connected &= firmwareVersionIsValid;
                            isFirmwareUpToDate = firmwareVersionIsValid;

                            CommandResponse response = null;
                            // After the first failure the loop skips the remaining commands
                            // instead of breaking, so connected stays false. For example, if
                            // AT+CENTRAL is not acknowledged, the five commands after it are never
                            // sent.
                            foreach (var command in SETUP_COMMANDS)
                            {
                                if (!connected)
                                {
                                    continue;
                                }

                                // Succeeds only when an Acknowledgement arrives within 1.5 seconds
                                // and the retry policy finishes with that response marked
                                // successful.
                                response = await SendCommandAndWaitForAck(command, COMMAND_TIMEOUT, cts.Token).ConfigureAwait(false);
                                connected &= response.Success;
                            }
                        }

                        if (connected)
                        {
                            // Finally, check if any devices are connected and disconnect them.
                            var deviceStatus = await GetDeviceStatus(cts.Token).ConfigureAwait(false);
                            // A non-null status means at least one connection was reported, and
                            // all connections are then unpaired. The result of DisconnectAll does
                            // not affect readiness.
                            if (deviceStatus != null)
                            {
                                await DisconnectAll(cts.Token).ConfigureAwait(false);
                            }
                        }
                        else if (isFirmwareUpToDate == false)
                        {
                            // Outdated firmware is only logged. No hardware reset is attempted,
                            // and Status stays unchanged.
                            log.Error(m => m("Unable to use this BleuIO dongle because its firmware is out of date. Please upgrade and try again."));
                        }
                        else
                        {
                            // Reached when the firmware passed but a setup command was not
                            // acknowledged.
                            log.Warn(m => m("Radio failed to initialise. Resetting hardware."));
                            ResetRadio(serialPortController);
                        }

                        if (connected)
                        {
                            Status = AdapterStatus.PoweredOn;
                        }

                        log.Info(m => m("BleuIo Radio status is now: {0}", Status));
                    }
                }

                // True both when setup succeeds and when the radio was already PoweredOn.
                return connected;
            });
        }

        /// <summary>
        /// Sends ATI and reads responses until one carries the firmware version: a text line
        /// containing Firmware, or a JSON object containing fwVer. It then parses that version and
        /// compares it with the minimum for the model.
        /// </summary>
        private async Task<bool> CheckFirmwareVersion()
        {
            var isValid = false;
            var isPro = false;
            var response = await SendCommandWithTimeout(
                "ATI",
                COMMAND_TIMEOUT,
                response =>
                {
                    // The flag stays set once any response before completion mentions BleuIO Pro,
                    // because later responses are ORed in.
                    isPro |= response.ResponseData.Contains("BleuIO Pro");
                    response.Completed = (!response.IsJsonResponse && response.ResponseData.Contains("Firmware")) ||
                                         (response.IsJsonResponse && response.ResponseData.Contains("fwVer"));

                    return Task.CompletedTask;
                },
                cts.Token).ConfigureAwait(false);

            // Stays 0.0 if the command fails, and the warning below reports that value.
            var version = new Version();
            if (response.Success && !string.IsNullOrEmpty(response.ResponseData))
            {
                // Example: a plain dongle reporting 2.2 fails, because Version 2.2 has no build
                // part and sorts below 2.2.1. A Pro reporting 1.0.3 passes.
                var minVersion = isPro ? MINIMUM_PRO_FIRMWARE_VERSION : MINIMUM_FIRMWARE_VERSION;
                
                if (response.IsJsonResponse)
                {
                    var firmwareResponse = JsonConvert.DeserializeObject<FirmwareResponse>(response.ResponseData);
                    var deviceVersionValid = firmwareResponse is not null && 
                                             Version.TryParse(firmwareResponse.FwVer.Trim(), out version);

                    if (deviceVersionValid)
                    {
                        isValid = version >= minVersion;
                    }
                }
                else
                {
                    // The text form takes whatever follows the last colon. For a line ending in ':
                    // 2.3.0' it parses 2.3.0, which meets the 2.2.1 minimum.
                    var deviceVersionValid = Version.TryParse(response.ResponseData.Split(":").LastOrDefault()?.Trim(), out version);
                    if (deviceVersionValid)
                    {
                        isValid = version >= minVersion;
                    }
                }
            }

            if (!isValid)
            {
                log.Warn(m => m("Inserted {0} dongle firmware {1} is incorrect, and needs upgrading to at least {2}", isPro ? "BleuIO Pro" : "BleuIO", version, isPro ? MINIMUM_PRO_FIRMWARE_VERSION : MINIMUM_FIRMWARE_VERSION));
            }
            else
            {
                log.Info(m => m("Inserted {0} dongle has firmware version {1}", isPro ? "BleuIO Pro" : "BleuIO", version));
            }

            return isValid;
        }

        /// <summary>
        /// Each subscription starts a scan on the dongle, then loops in the background. The loop
        /// turns ScanFind and ScanTarget responses from the producer's scan channel into
        /// AdvertisementResponse values. The reply to the start command does not decide whether the
        /// loop runs.
        /// </summary>
        private IObservable<AdvertisementResponse> CreateScanner(ScanConfig config)
        {
            return Observable.Create<AdvertisementResponse>(async ob =>
            {
                var scannerCts = new CancellationTokenSource();
                var response = await StartScanInternal().ConfigureAwait(false);

                var readTask = Task.Run(async () =>
                {
                    while (!scannerCts.IsCancellationRequested && !cts.IsCancellationRequested)
                    {
                        try
                        {
                            var scanResponse = await responseProducer.ScanChannelReader.ReadAsync(cts.Token).ConfigureAwait(false);

                            // Other response types on the scan channel are read and discarded.
                            if (scanResponse.ResponseType == ResponseType.ScanFind ||
                                scanResponse.ResponseType == ResponseType.ScanTarget)
                            {
                                var advertisement = JsonConvert.DeserializeObject<AdvertisementResponse>(scanResponse.ResponseData);

                                // Advertisements without an address or data are dropped silently
                                // rather than passed on.
                                if (!string.IsNullOrEmpty(advertisement?.addr) &&
                                    !string.IsNullOrEmpty(advertisement?.data))
                                {
                                    ob.OnNext(advertisement);
                                }
                            }
                        }
                        catch (OperationCanceledException)
                        {
                        }
                        catch (Exception e)
                        {
                            log.Warn(m => m("Unable to deserialize advertisment response {0}: {1}", response, e.Message));
                        }
                    }
                });

                // Disposal cancels scannerCts, which the loop checks between reads, then waits for
                // the loop task, ignoring any exception it ended with.
                return async () =>
                {
                    log.Debug("Cancelling scanner.");
                    scannerCts.Cancel();
                    try
                    {
                        await readTask;
                    }
                    catch (Exception) { }
                };
            });
        }

        /// <summary>
        /// With a filter set, the scan targets that value through AT+SCANTARGET; without one,
        /// AT+FINDSCANDATA= is used. Either way it waits up to COMMAND_TIMEOUT for an
        /// acknowledgement.
        /// </summary>
        private Task<CommandResponse> StartScanInternal()
        {
            var command = AdvertismentFilter != null ? $"AT+SCANTARGET=[0]{AdvertismentFilter}" : $"AT+FINDSCANDATA=";

            log.Debug(m => m("Sending command to start scan. (command: {0})", command));
            return SendCommandAndWaitForAck(command, COMMAND_TIMEOUT, cts.Token);
        }

        /// <summary>
        /// Sends queued commands to one controller. The loop runs while that controller is open,
        /// the adapter is not cancelled and it is still the current controller; an empty buffer
        /// also ends it.
        /// </summary>
        private async void StartWriteTask(SerialPortController serialPortToWrite)
        {
            if (serialPortToWrite == null)
            {
                throw new ArgumentNullException(nameof(serialPortToWrite));
            }

            try
            {
                log.Debug(m => m("Sending data to {0} loop started.", serialPortToWrite));
                try
                {
                    byte[] writeBuffer;
                    // The identity check comes before TryRead. A loop for a replaced controller
                    // therefore stops without taking the queued command, leaving it for the newer
                    // controller's loop.
                    while (serialPortToWrite.IsOpen && !cts.IsCancellationRequested &&
                           await transmitStream.Reader.WaitToReadAsync(cts.Token).ConfigureAwait(false) &&
                           serialPortToWrite.IsOpen && ReferenceEquals(serialPortToWrite, currentSerialPortController) &&
                           transmitStream.Reader.TryRead(out writeBuffer) && writeBuffer.Length > 0)
                    {
                        log.Debug(m => m("Writing bytes to serial: {0}", ASCIIEncoding.ASCII.GetString(writeBuffer).Trim()));
                        serialPortToWrite.Write(writeBuffer, 0, writeBuffer.Length);

                        // Consecutive writes are spaced by at least 5 ms.
                        await Task.Delay(5).ConfigureAwait(true);
                    }
                }
                catch (TaskCanceledException)
                {

                }
                catch (OperationCanceledException) when (!serialPortToWrite.IsOpen)
                {
                    // A cancellation while the port is still open is not caught here; the outer
                    // handler logs it as an error.
                    log.Warn(m => m("Writing to {0} has been cancelled because the port is closed.", serialPortToWrite));
                }

                log.Debug(m => m("Sending data to {0} loop stopped.", serialPortToWrite));
            }
            catch (Exception e)
            {
                log.Error(m => m("An error occurred when writing to {0}.", serialPortToWrite), e);
            }
        }

        /// <summary>
        /// Pumps port data into byteChannel until the port closes, the adapter is cancelled or a
        /// read returns zero bytes.
        /// </summary>
        private async void StartReadTask(SerialPortController serialPortToRead)
        {
            if (serialPortToRead == null)
            {
                throw new ArgumentNullException(nameof(serialPortToRead));
            }

            try
            {
                log.Debug(m => m("Reading data from {0} loop started.", serialPortToRead));
                try
                {
                    var readBytes = 0;
                    var readBuffer = new byte[BUFFER_SIZE_BYTES];

                    while (serialPortToRead.IsOpen && !cts.IsCancellationRequested &&
                           (readBytes = await serialPortToRead.ReadAsync(readBuffer, 0, readBuffer.Length, cts.Token).ConfigureAwait(false)) > 0)
                    {
                        // The next read reuses the buffer, so each chunk is first copied to an
                        // array of exactly readBytes length. For example, a 37-byte read becomes a
                        // 37-element array.
                        var result = readBuffer.Take(readBytes).ToArray();
                        // With DropOldest, a full channel discards its oldest chunk to make room.
                        // A false result is only logged.
                        if (!byteChannel.Writer.TryWrite(result))
                        {
                            if (byteChannel.Reader.CanCount)
                            {
                                log.Warn(m => m("Failed to write {0} bytes to byte channel. Dropping bytes. (channelItems: {1}/{2})", readBytes, byteChannel.Reader.Count, BUFFER_SIZE_BYTES));
                            }
                            else
                            {
                                log.Warn(m => m("Failed to write {0} bytes to byte channel (reason unknown). Dropping bytes.", readBytes));
                            }
                        }
                    }
                }
                catch (TaskCanceledException)
                {

                }
                catch (OperationCanceledException) when (!serialPortToRead.IsOpen)
                {
                    log.Warn(m => m("Reading data from {0} has been cancelled because the port is closed.", serialPortToRead));
                }

                log.Debug(m => m("Reading data from {0} loop stopped.", serialPortToRead));
            }
            catch (Exception e)
            {
                log.Error(m => m("An error occurred when reading from {0}.", serialPortToRead), e);
            }
        }

        /// <summary>
        /// Completes at the first Event response with the given id, leaving the Success flag as the
        /// producer set it.
        /// </summary>
        internal Task<CommandResponse> SendCommandAndWaitForEvent(string command, BleuIoEvent eventId, TimeSpan timeout, CancellationToken token)
        {
            return SendCommandWithTimeout(
                command,
                timeout,
                response =>
                {
                    response.Completed = response.ResponseType == ResponseType.Event &&
                                         response.EventId == eventId;
                    return Task.CompletedTask;
                },
                token);
        }

        /// <summary>
        /// Completes at the first handled response of the requested type and keeps the producer's
        /// Success flag. A matching response marked failed therefore fails the attempt, which may
        /// be retried.
        /// </summary>
        internal Task<CommandResponse> SendCommandAndWaitForResponseType(string command, TimeSpan timeout, ResponseType responseType, CancellationToken token)
        {
            return SendCommandWithTimeout(
                command,
                timeout,
                response =>
                {
                    response.Completed = response.ResponseType == responseType;
                    return Task.CompletedTask;
                },
                token);
        }

        internal Task<CommandResponse> SendCommandAndWaitForAck(string command, TimeSpan timeout, CancellationToken token)
        {
            return SendCommandAndWaitForResponseType(command, timeout, ResponseType.Acknowledgement, token);
        }

        /// <summary>
        /// Unlike SendCommandAndWaitForAck, success depends on the type alone. Every handled
        /// response gets Success equal to whether it is an Acknowledgement, so a
        /// non-acknowledgement never ends the wait and an acknowledgement always counts as success.
        /// </summary>
        internal Task<CommandResponse> SendCommandAndWaitForAnyAck(string command, TimeSpan timeout, CancellationToken token)
        {
            return SendCommandWithTimeout(
                command,
                timeout,
                response =>
                {
                    response.Completed = response.ResponseType == ResponseType.Acknowledgement;
                    response.Success = response.Completed;
                    return Task.CompletedTask;
                },
                token);
        }

        /// <summary>
        /// Runs one command exchange per retry attempt and returns the response of the last
        /// attempt. With a null handler it only queues the command and reports success. With a
        /// handler it feeds each relevant response to it until the handler sets Completed or the
        /// timeout or caller token fires. A null timeout means only the caller token can stop the
        /// wait.
        /// </summary>
        internal async Task<CommandResponse> SendCommandWithTimeout(string command, TimeSpan? timeout, Func<CommandResponse, Task> handleResponse, CancellationToken token)
        {
            CommandResponse result = null;
            await commandRetryPolicy.ExecuteAsync(async () =>
            {
                var response = new CommandResponse();
                var stopwatch = Stopwatch.StartNew();
                log.Debug(m => m("Sending command to {0}... (command: {1}, timeout (ms): {2})", port.DisplayName, command, timeout?.TotalMilliseconds.ToString() ?? "null"));

                // The lock wait uses only the caller token, not the timeout, so time spent waiting
                // behind another command does not count towards this command's timeout.
                using (await sendCommandLock.LockAsync(token)
                           .ConfigureAwait(false))
                {
                    // Responses left over from earlier commands are discarded so they cannot
                    // complete this one.
                    await responseProducer.ResponseChannelReader.Clear(token).ConfigureAwait(false);

                    using var timeoutTokenSource = timeout.HasValue ? new CancellationTokenSource(timeout.Value) : new CancellationTokenSource();
                    using (var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(token, timeoutTokenSource.Token))
                    {
                        try
                        {
                            // Every command is terminated with CR LF before it is queued.
                            var fullCommand = $"{command}\r\n";
                            await transmitStream.Enqueue(fullCommand, linkedTokenSource.Token)
                                .ConfigureAwait(false);

                            if (handleResponse != null)
                            {
                                int commandIndex = 0;
                                var ackFound = false;
                                while (!response.Completed && !linkedTokenSource.IsCancellationRequested)
                                {
                                    response = await responseProducer.ResponseChannelReader.ReadAsync(linkedTokenSource.Token).ConfigureAwait(false);
                                    if (!response.Success)
                                    {
                                        log.Warn(m => m("Got failed response. Command: {0}. Response: {1}", command, JsonConvert.SerializeObject(response)));
                                    }
                                    else
                                    {
                                        log.Debug(m => m("Got successful response. Command: {0}. Response: {1}", command, JsonConvert.SerializeObject(response)));
                                    }

                                    // A JSON echo of this exact command records its command index,
                                    // and from then on JSON replies and echoes with that index
                                    // reach the handler. Example: if the echo carries index 7, a
                                    // later Reply with index 7 is handled, while one with index 6,
                                    // or any JSON Reply before the echo, is skipped.
                                    if (response.IsJsonResponse && response.ResponseType == ResponseType.Command && response.Properties["cmd"] == command)
                                    {
                                        log.Debug(m => m("Got ack of command received. Command: {0}", command));
                                        commandIndex = response.CommandIndex;
                                        ackFound = true;
                                        continue;
                                    }

                                    // Skip replies and confirmations that do not belong to this command.
                                    if (response.IsJsonResponse && !(ackFound && response.CommandIndex == commandIndex) &&
                                        (response.ResponseType == ResponseType.Reply || response.ResponseType == ResponseType.Command))
                                    {
                                        continue;
                                    }

                                    log.Debug(m => m("Handling response. Command: {0}. Response type: {1}, Event id: {2}", command, response.ResponseType, response.EventId));
                                    // Non-JSON responses reach the handler without the index
                                    // check. So do JSON responses of other types, such as
                                    // acknowledgements, events and end markers.
                                    await handleResponse(response).ConfigureAwait(false);
                                }
                            }
                        }
                        catch (OperationCanceledException) when (token.IsCancellationRequested)
                        {
                            // When the caller token and the timeout are both cancelled, this
                            // filter is checked first, so the result reports cancellation rather
                            // than a timeout.
                            response.ErrorMessage = $"Sending the '{command}' command was cancelled.";
                            response.Success = false;
                        }
                        catch (OperationCanceledException) when (timeoutTokenSource.IsCancellationRequested && timeout.HasValue)
                        {
                            response.ErrorMessage = $"Sending the '{command}' command timed out after {timeout.Value.ToFriendlyString()}.";
                            response.Success = false;
                        }
                        catch (Exception e)
                        {
                            response.ErrorMessage = e.Message;
                            response.Success = false;
                        }
                    }
                }

                // A command sent without a handler counts as successful once queued, so it is not
                // retried.
                var success = response.Success || handleResponse == null;
                if (success)
                {
                    log.Debug(m => m("Sent command to {0}. (command: {1}, timeout (ms): {2}, duration: {3:0.00}ms)", port.DisplayName, command, timeout?.TotalMilliseconds.ToString() ?? "null", stopwatch.Elapsed.TotalMilliseconds));
                }
                else
                {
                    log.Warn(m => m("Failed to send command to {0}. (command: {1}, timeout (ms): {2}, duration: {3:0.00}ms, errorMessage: {4})", port.DisplayName, command, timeout?.TotalMilliseconds.ToString() ?? "null", stopwatch.Elapsed.TotalMilliseconds, response.ErrorMessage));
                }

                // Overwritten on every attempt, so after retries the caller sees only the last
                // attempt's response.
                result = response;

                return success;
            }, token).ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Fire-and-forget sending with no timeout and no response handling. It still clears any
        /// responses waiting in the response channel, and it returns once the command is queued.
        /// </summary>
        internal Task SendCommand(string command, CancellationToken token)
        {
            // No, this isn't a typo. The reason that this method exists is so that we can apply the 'SendCommandLock' from
            // outside of the Adapter implementation.
            return SendCommandWithTimeout(command, null, null, token);
        }

        /// <summary>
        /// Sends AT+GAPUNPAIR and waits for a disconnection event whose evt text reports the action
        /// as unpaired or disconnected. Returns false if none arrives within COMMAND_TIMEOUT across
        /// the retries.
        /// </summary>
        internal async Task<bool> DisconnectAll(CancellationToken cancellationToken)
        {
            return (await SendCommandWithTimeout(
                "AT+GAPUNPAIR",
                COMMAND_TIMEOUT,
                response =>
                {
                    if (response.ResponseType == ResponseType.Event &&
                        response.EventId == BleuIoEvent.DisconnectionEvent &&
                        response.Properties.ContainsKey("evt") &&
                        (response.Properties["evt"].Contains("\"action\":\"unpaired\"") ||
                        response.Properties["evt"].Contains("\"action\":\"disconnected\"")))
                    {
                        response.Completed = true;
                        response.Success = true;
                    }

                    return Task.CompletedTask;
                },
                cancellationToken)).Success;
        }

        /// <summary>
        /// Sends AT+GETCONN and walks the successful responses. An End marker or a noConns reply
        /// finishes with null. A connection reply finishes with that connection if no address was
        /// given or its address matches. Replies for other addresses are passed over until End, so
        /// the result is null when none match or the command fails.
        /// </summary>
        internal async Task<ConnectionStatusResponse> GetDeviceStatus(CancellationToken cancellationToken, ulong? bluetoothMacAddress = default)
        {
            ConnectionStatusResponse statusResponse = null;
            await SendCommandWithTimeout(
                "AT+GETCONN",
                COMMAND_TIMEOUT,
                response =>
                {
                    if (response.Success)
                    {
                        if (response.ResponseType == ResponseType.End)
                        {
                            response.Completed = true;
                        }
                        else if (response.ResponseType == ResponseType.Reply)
                        {
                            if (!response.Properties.ContainsKey("noConns"))
                            {
                                var connectionStatus = JsonConvert.DeserializeObject<ConnectionStatusResponse>(response.ResponseData);
                                if (!bluetoothMacAddress.HasValue || connectionStatus.BluetoothAddress == bluetoothMacAddress)
                                {
                                    statusResponse = connectionStatus;
                                    response.Completed = true;
                                }
                            }
                            else
                            {
                                response.Completed = true;
                            }
                        }
                    }

                    return Task.CompletedTask;
                },
                cancellationToken).ConfigureAwait(false);

            return statusResponse;
        }

        /// <summary>
        /// Restarts the running scan so that StartScanInternal sends the current filter. The
        /// scanner's read loop is left running and simply receives responses for the new scan.
        /// </summary>
        internal async Task ResetScanFilter()
        {
            if (IsScanning)
            {
                log.Debug(m => m("Resetting scan filter. Stopping scan on {0}.", port));

                await SendStopScanCommand().ConfigureAwait(false);
                await StartScanInternal().ConfigureAwait(false);
            }
            else
            {
                log.Warn(m => m("An attempt to reset the scan filter has been made, but the adapter is not currently scanning. Will not do anything. (advertismentFilter: {0})", AdvertismentFilter));
            }
        }

        /// <summary>
        /// Uses no cancellation token, so adapter cancellation does not stop the stop byte from
        /// being queued. The 100 ms pause follows before any restart command.
        /// </summary>
        private async Task SendStopScanCommand()
        {
            await SendCommand("\x03", CancellationToken.None).ConfigureAwait(false);
            await Task.Delay(100).ConfigureAwait(false);
        }

        /// <summary>
        /// Only a changed value restarts the scan, so setting the same address again does nothing.
        /// When not scanning, the new filter is stored and used by the next scan start.
        /// </summary>
        internal async Task SetAdvertismentFilter(string address)
        {
            if (AdvertismentFilter != address)
            {
                log.Debug(m => m("Setting the advertisement filter to: {0}", address));
                AdvertismentFilter = address;
                await ResetScanFilter().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Clearing when no filter is set does nothing. Otherwise the next scan start uses
        /// AT+FINDSCANDATA=.
        /// </summary>
        internal async Task ClearAdvertisementFilter()
        {
            if (AdvertismentFilter != null)
            {
                log.Debug(m => m("Clearing the advertisement filter."));
                AdvertismentFilter = null;
                await ResetScanFilter().ConfigureAwait(false);
            }
        }
    }
}
