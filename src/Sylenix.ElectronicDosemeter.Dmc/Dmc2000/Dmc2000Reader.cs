using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.ElectronicDosemeter.Dmc.Abstractions;
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Serialization;
using Sylenix.ElectronicDosemeter.Dmc.Enums;
using QualaNor.SensorTypes;
using Sylenix.IO.Ports;
using Sylenix.IO.Ports.ComPort;
using Sylenix.IO.Ports.Interfaces;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using QualaNor.SensorTypes.Dmc;

using static System.Text.Encoding;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000
{
    /// <summary>
    /// DMC2000 electronic dosimeter reader implementation.
    /// </summary>
    public partial class Dmc2000Reader : DmcReaderBase<Dmc2000Device>, IComPortDevice
    {
        internal enum Dmc2000FrameConstants : byte
        {
            StartOfFrame = 0x0A, // Line feed character (LF) - Begins each command/response
            EndOfFrame = 0x0D    // Carriage return character (CR) - Ends each command/response
        }

        /// <summary>
        /// COM port baud rate for DMC2000 communication.
        /// </summary>
        private const int BAUD_RATE = 38400;

        /// <summary>
        /// Maximum message length including header and footer.
        /// </summary>
        private const int MAX_MESSAGE_LENGTH = 1024;

        /// <summary>
        /// Default number of retry attempts for commands.
        /// </summary>
        private const int DEFAULT_RETRY_COUNT = 3;

        /// <summary>
        /// Default reader ID for DMC2000 (hex "01").
        /// </summary>
        internal const string DEFAULT_READER_ID = "01";

        /// <summary>
        /// Number of polling/discovery attempts per discovery cycle.
        /// </summary>
        private const int POLL_ATTEMPTS = 4;
        /// <summary>
        /// A discovery reply is expected to be 21 bytes long.
        /// </summary>
        private const int DMC2000_DISCOVERY_RESPONSE_LENGTH = 21;

        /// <summary>
        /// The configuration query during detection gets only 400 ms, as it follows a detection
        /// reply that already proved something is answering.
        /// </summary>
        private static readonly TimeSpan CONFIGURATION_TIMEOUT = TimeSpan.FromMilliseconds(400);

        /// <summary>
        /// Initializes a new instance of the <see cref="Dmc2000Reader"/> class.
        /// </summary>
        /// <param name="port">The COM port for communication.</param>
        public Dmc2000Reader(Port port) : this(port, CreateSerialPort(port.Descriptor, BAUD_RATE))
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Dmc2000Reader"/> class.
        /// </summary>
        /// <param name="port">The COM port the reader is connected to.</param>
        /// <param name="serialPort">The serial port implementation to use for communication.</param>
        internal Dmc2000Reader(Port port, ISerialPort serialPort) : base(port, serialPort)
        {
        }

        /// <summary>
        /// Initializes the DMC2000 reader with the specified cancellation token.
        /// Opens the serial port and sets up data reception events.
        /// </summary>
        /// <param name="token">Cancellation token for the operation.</param>
        /// <returns>A task that represents the asynchronous operation. The task result indicates whether the reader was successfully detected.</returns>
        public async Task<bool> TryInitialize(CancellationToken token)
        {
            try
            {
                log.Info(m => m("Initializing DMC2000 reader on port {0}", Port.DisplayName));

                serialPort.Open();
                // Removing the handler before adding it keeps a repeated initialization on the
                // same instance from attaching it twice, which would handle each received chunk
                // twice.
                serialPort.DataReceived -= SerialPort_DataReceived;
                serialPort.DataReceived += SerialPort_DataReceived;

                // The write task has to be running before detection, because commands are queued
                // to the transmit stream and only go out on the wire through this task.
                StartWriteTask(transmitStream, cts.Token);

                var detected = await DetectReader(timeout: TimeSpan.FromSeconds(2), cancellationToken: token);

                if (detected)
                {
                    log.Info(m => m("DMC2000 reader initialized successfully on port {0}", Port.DisplayName));
                    // Polling is only armed once a reader is confirmed, so a port that fails
                    // detection never starts the discovery loop.
                    discoveryAndPollingTask.Reset();
                    return true;
                }
                else
                {
                    log.Warn(m => m("No valid DMC2000 reader detected on port {0}", Port.DisplayName));
                    // A port that fails detection is closed and released here so another reader
                    // type can open it; the instance should not be reused after a false result.
                    serialPort.Close();
                    serialPort.Dispose();
                    return false;
                }
            }
            catch (Exception ex)
            {
                log.Error(m => m("Failed to initialize DMC2000 reader on port {0}: {1}", Port.DisplayName, ex.Message), ex);
                // Exceptions are logged and reported as false, so callers probing several ports
                // are never interrupted by a throw from one of them.
                return false;
            }
        }

        public override void Dispose()
        {
            log.Debug(m => m("Disposing DMC2000 reader on port {0}", Port.DisplayName));
            // Cancelling first stops the write task and any pending polls before the streams and
            // port they use are disposed.
            cts?.Cancel();

            receiveStream?.Dispose();
            transmitStream?.Dispose();

            try
            {
                if (serialPort != null)
                {
                    serialPort.DataReceived -= SerialPort_DataReceived;
                    serialPort.Close();
                    serialPort.Dispose();
                }
            }
            catch (Exception ex)
            {
                log.Warn(m => m("Error disposing serial port on {0}: {1}", Port.DisplayName, ex.Message));
            }

            // The token source is disposed last because the port and stream cleanup above may
            // still observe its token.
            cts?.Dispose();
        }

        /// <summary>
        /// Attempts to detect a LDM220 dosimeter connected to the reader.
        /// </summary>
        /// <param name="timeout">The maximum time to wait for detection response.</param>
        /// <param name="cancellationToken">Cancellation token to stop detection.</param>
        /// <returns>A task that represents the detection operation. Returns true if a LDM220 reader was detected, false otherwise.</returns>
        public new async Task<bool> DetectReader(TimeSpan? timeout = null, CancellationToken cancellationToken = default)
        {
            // A null timeout falls back to two seconds, the same value used by initialization.
            timeout ??= TimeSpan.FromSeconds(2);

            try
            {
                log.Info(m => m("Attempting LDM220 reader detection on port {0}", Port.DisplayName));

                var detectionCommand = Dmc2000MessageFormatter.FormatReaderDetectionRequest();
                log.Debug(m => m("Sending LDM220 detection command on port {0}: {1}", Port.DisplayName, detectionCommand));

                // Only one retry is used, so a port with nothing attached gives up quickly instead
                // of blocking initialization through the default retry count.
                var response = await SendCommand(detectionCommand, timeout.Value, cancellationToken, retries: 1);

                if (response != null)
                {
                    log.Debug(m => m("Received detection response on port {0}: {1}", Port.DisplayName, response));
                    var isValidReader = Dmc2000MessageFormatter.ValidateReaderDetectionResponse(response);

                    // The request-for-configuration response still carries LDM320D markers when an LDM320D is attached.
                    var configResponse = await SendCommand(DMC_READER_CONFIG_MESSAGE, CONFIGURATION_TIMEOUT, cancellationToken, retries: 1);
                    // Detection alone does not separate the two models: an LDM320D can pass the
                    // detection check, so the configuration reply is inspected as well, and any
                    // LDM320D marker overrides a passed check and makes the result false.
                    var looksLikeLdm320Config = IsLdm320Response(configResponse);
                    if (looksLikeLdm320Config)
                    {
                        log.Debug(m => m("Response contains LDM320D markers. Not an LDM220 on port {0}", Port.DisplayName));
                        isValidReader = false;
                    }

                    if (isValidReader)
                    {
                        log.Info(m => m("LDM220 reader detected successfully on port {0}", Port.DisplayName));
                    }
                    else
                    {
                        log.Debug(m => m("Invalid or unexpected detection response on port {0}", Port.DisplayName));
                    }
                    return isValidReader;
                }

                log.Debug(m => m("No detection response received on port {0}", Port.DisplayName));
                return false;
            }
            catch (Exception ex)
            {
                log.Error(m => m("Error during LDM220 reader detection on port {0}: {1}", Port.DisplayName, ex.Message), ex);
                return false;
            }
        }

        /// <summary>
        /// Discovers DMC2000 devices connected to this reader.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token for the operation.</param>
        /// <returns>List of discovered devices.</returns>
        public async Task<List<DmcConnectionInfo>> DiscoverDevices(CancellationToken cancellationToken)
        {
            var devices = new List<DmcConnectionInfo>();

            try
            {
                log.Info(m => m("Starting DMC2000 device discovery on port {0}", Port.DisplayName));

                var pollCommand = Dmc2000MessageFormatter.FormatPollRequest(DEFAULT_READER_ID);

                var response = await SendCommand(pollCommand, TimeSpan.FromSeconds(2), cancellationToken);

                if (response != null)
                {
                    try
                    {
                        var parsedResponse = Dmc2000MessageFormatter.ParseResponse(response);

                        // An empty identifier or one of all zeros is treated as no dosemeter
                        // present, so nothing is added and the returned list stays empty.
                        if (!string.IsNullOrEmpty(parsedResponse.Dmid) && parsedResponse.Dmid != "000000")
                        {
                            // Create device connection info from parsed response
                            var deviceInfo = new DmcConnectionInfo(
                                ID,
                                DMC_SENSOR_TYPE,
                                parsedResponse.Dmid,
                                DmcModel.Dmc2000
                            );

                            devices.Add(deviceInfo);
                            log.Debug(m => m("Found DMC2000 device with DMID {0} on port {1}", parsedResponse.Dmid, Port.DisplayName));
                        }
                    }
                    catch (Exception ex)
                    {
                        // A parse failure only drops this one reply; discovery still finishes and
                        // returns an empty list rather than throwing.
                        log.Warn(m => m("Error parsing poll response on port {0}: {1}", Port.DisplayName, ex.Message));
                    }
                }

                log.Info(m => m("DMC2000 device discovery completed on port {0}, found {1} device(s)", Port.DisplayName, devices.Count));
            }
            catch (Exception ex)
            {
                log.Error(m => m("Error during DMC2000 device discovery on port {0}: {1}", Port.DisplayName, ex.Message), ex);
            }

            // The list is returned even after an error, so callers see an empty list instead of an
            // exception.
            return devices;
        }

        /// <summary>
        /// Creates a new <see cref="Dmc2000Device"/> instance for the specified connection information.
        /// </summary>
        /// <param name="dmcConnectionInfo">The DMC connection information.</param>
        /// <returns>A new <see cref="Dmc2000Device"/> instance.</returns>
        protected override Dmc2000Device NewDevice(DmcConnectionInfo dmcConnectionInfo) => new(this, dmcConnectionInfo);

        /// <summary>
        /// Polling loop that runs when the reader is in discovery or session has ended mode.
        /// Polls for connected DMC2000 devices and handles discovery notifications.
        /// </summary>
        protected override async void DiscoverySlidingTaskElapsed()
        {
            try
            {
                try
                {
                    // A disconnected reader is skipped, and the finally below still re-arms the
                    // timer, so polling picks up again if the state later changes.
                    if (State == DmcReaderState.Disconnected) return;

                    using var minimumPollIntervalCts = new CancellationTokenSource(MINIMUM_POLL_INTERVAL);
                    // The linked token ends the cycle at whichever comes first, the minimum poll
                    // interval or disposal of the reader, which bounds one cycle to about one poll
                    // interval however many attempts remain.
                    using var pollIntervalCts = CancellationTokenSource.CreateLinkedTokenSource(minimumPollIntervalCts.Token, cts.Token);

                    DmcConnectionInfo discoveredDevice = null;
                    int i = 0;

                    // Up to four attempts are made per cycle; a cancelled interval stops early
                    // even if attempts remain.
                    while (i < POLL_ATTEMPTS && !pollIntervalCts.Token.IsCancellationRequested)
                    {
                        var pollCommand = Dmc2000MessageFormatter.FormatPollRequest(DEFAULT_READER_ID);

                        var response = await SendCommand(pollCommand, MINIMUM_POLL_INTERVAL, pollIntervalCts.Token);

                        // A reply identical to the command sent is taken as the command echoed
                        // back rather than a dosemeter answer, and is ignored.
                        if (response != null && !response.SequenceEqual(pollCommand))
                        {
                            var parsedResponse = Dmc2000MessageFormatter.ParseResponse(response);

                            if (!string.IsNullOrEmpty(parsedResponse.Dmid) && parsedResponse.Dmid != "000000")
                            {
                                var deviceInfo = new DmcConnectionInfo(
                                    ID,
                                    DMC_SENSOR_TYPE,
                                    parsedResponse.Dmid,
                                    DmcModel.Dmc2000
                                );

                                discoveredDevice = deviceInfo;

                                if (State.HasFlag(DmcReaderState.InSession))
                                {
                                    log.Debug(m => m("Detected {0}/{1} in keep alive poll", discoveredDevice.DmcModel.ToDisplayString(), discoveredDevice.SerialNo));

                                    // Only the dosemeter that owns the current session is kept
                                    // alive; a different identifier seen during a session is
                                    // logged but otherwise ignored.
                                    if (Epd?.SerialNumber == discoveredDevice.SerialNo)
                                    {
                                        Epd.KeepAlive();
                                    }

                                    break;
                                }
                                else if (State.HasFlag(DmcReaderState.InDiscovery))
                                {
                                    log.Info(m => m("Detected {0}/{1}", discoveredDevice.DmcModel.ToDisplayString(), discoveredDevice.SerialNo));
                                    // The discovered event is raised at most once per cycle,
                                    // because every branch breaks out of the loop after the first
                                    // valid identifier.
                                    InvokeEpdDiscovered(discoveredDevice.SerialNo, discoveredDevice.DmcModel);

                                    break;
                                }
                                else
                                {
                                    // In any other state the identifier is recorded so the cycle
                                    // is not logged as empty, but no event is raised.
                                    break;
                                }
                            }
                        }

                        i++;
                    }

                    if (discoveredDevice is null)
                    {
                        log.Trace(m => m("No DMC2000 detected on port {0}.", Port.DisplayName));
                    }
                }
                catch (Exception ex)
                {
                    log.Warn(m => m("Error whilst sending discovery command."), ex);
                }
                finally
                {
                    // Resetting in finally re-arms the next cycle whether the poll succeeded,
                    // failed or threw; without it polling would stop after the first error.
                    discoveryAndPollingTask.Reset();
                }
            }
            catch (Exception ex)
            {
                // The outer handler only catches faults from the logging or reset in the inner
                // handlers, which would otherwise escape the async void method.
                log.Error(m => m("Unkown error whilst discovering on {0}.", serialPort.PortName), ex);
            }
        }

        /// <summary>
        /// Creates a configured serial port instance for DMC2000 communication.
        /// </summary>
        /// <param name="portName">The name of the serial port.</param>
        /// <param name="baudRate">The baud rate for communication.</param>
        /// <returns>A configured <see cref="ISerialPort"/> instance.</returns>
        private static ISerialPort CreateSerialPort(string portName, int baudRate = BAUD_RATE)
        {
            // The reader is driven at 38400 baud with eight data bits, no parity, one stop bit and
            // no handshake; DTR is raised when the port opens.
            var serialPort = new System.IO.Ports.SerialPort(portName, baudRate)
            {
                ReadTimeout = 50,
                WriteTimeout = 1000, // 1 second write timeout - the poll buffer can take a while to clear
                DtrEnable = true,
                DataBits = 8,
                Parity = System.IO.Ports.Parity.None,
                StopBits = System.IO.Ports.StopBits.One,
                Handshake = System.IO.Ports.Handshake.None
            };

            return new SerialPortWrapper(serialPort);
        }
    }
}
