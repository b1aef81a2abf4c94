using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.IO.Ports;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.CS.Universal.Converters;
using Sylenix.CS.Universal.Policies;
using Sylenix.ElectronicDosemeter.Dmc.Abstractions;
using Sylenix.ElectronicDosemeter.Dmc.DmcRequests;
using Sylenix.ElectronicDosemeter.Dmc.Enums;
using Sylenix.ElectronicDosemeter.Dmc.Extensions;
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;
using Sylenix.ElectronicDosemeter.Dmc.Responses;
using Sylenix.ElectronicDosemeter.Dmc.Serialization;
using Sylenix.ElectronicDosemeter.Extensions;
using Sylenix.IO.Ports;
using Sylenix.IO.Ports.ComPort;
using Sylenix.IO.Ports.ComPort.CombinedReader;
using Sylenix.IO.Ports.Interfaces;
using QualaNor.SensorTypes.Dmc;
using JsonConvert = Newtonsoft.Json.JsonConvert;

namespace Sylenix.ElectronicDosemeter.Dmc;

public class DmcReader : DmcReaderBase<DmcDevice>, IComPortDevice
{
    private const int BAUD_RATE = 38400;
    private const int DISCOVERY_RESPONSE_LENGTH = 23;
    private const int ALTMODE_RESPONSE_LENGTH = 22;
    private const int ALTMODE_G3_RESPONSE_LENGTH = 24;
    private const int DEFAULT_RETRY_COUNT = 5;
    private const int POLL_ATTEMPTS = 4;

    private static readonly RetryPolicy COMBINED_READER_RETRY_POLICY =
        new(maxAttempts: DEFAULT_RETRY_COUNT, retryDelay: TimeSpan.FromMilliseconds(200)
            , allowRetryOnException: true, backoffType: BackoffType.Exponential);

    private static readonly TimeSpan CONFIGURATION_TIMEOUT = TimeSpan.FromMilliseconds(2000);

    /// <summary>
    ///     Indicates whether the reader is connected over a combined reader.
    /// </summary>
    private bool isCombinedReader;

    public DmcReader(Port port) : this(port, CreateSerialPort(port.Descriptor)) { }

    private readonly ActionMutex disposeMutex = new();

    private byte[] DMC_POLL_MESSAGE = { 0x0a, 0x30, 0x31, 0x30, 0x46, 0x30, 0x32, 0x33, 0x39, 0x0d };

    /// <summary>
    ///     Constructor used for dependency injection of the serial port.
    /// </summary>
    internal DmcReader(Port port, ISerialPort serialPort) : base(port, serialPort) { }

    /// <summary>
    /// Initializes the reader and validates if it is a DMC reader.
    /// </summary>
    /// <param name="token"></param>
    /// <returns></returns>
    public async Task<bool> TryInitialize(CancellationToken token)
    {
        log.Debug(m => m("Initializing {0} on port {1}...", nameof(DmcReader), Port.Descriptor));
        var isValid = false;

        // Check if the serial port is already open, if yes, something is off, it should not be!
        if (serialPort.IsOpen)
        {
            throw new InvalidOperationException("Reader already initialized");
        }

        try
        {
            serialPort.Open();

            // Identify if the Port has been setup as a combined reader

            isCombinedReader = CombinedReader.IsCombinedReader(Port);

            // If this is part of a combined reader, check if the combined reader port signals it is connected to a DMC reader.
            if (isCombinedReader)
            {
                var readerInfo = await CombinedReader.GetReaderInfo(Port, serialPort, token);

                if (readerInfo?.ReaderType != CombinedReaderType.DmcReader)
                {
                    log.Debug(m => m("Failed to initialize reader. {0}", readerInfo));
                    isValid = false;
                }
                else
                {
                    log.Debug(m => m("Initialized reader. {0}.", readerInfo));
                    isValid = true;
                }

            }

            // Hook up the port if not part of a combined reader or if the combined reader confirmed a DMC reader
            if (!isCombinedReader || isValid)
            {
                // Removing the handler before adding it keeps the handler attached once even if
                // initialization runs again.
                serialPort.DataReceived -= SerialPort_DataReceived;
                serialPort.DataReceived += SerialPort_DataReceived;

                StartWriteTask(transmitStream, cts.Token);
                // Polling starts only after the receive handler and write task are running, so
                // polls have a path for their responses.
                discoveryAndPollingTask.Reset();
            }

            // If we have a combined reader, assume true as we have confirmed the combined port device is a DMC reader
            // Otherwise this will be the first test to see if the device is a DMC reader.
            
            if (!isCombinedReader)
            {
                // A standalone port counts as a DMC reader only if it answers the config request
                // within the timeout.
                isValid = await IsValidDmcReader(token).ConfigureAwait(false);
            }

            // The Dmc reader usually outlives the Port as a lot of classes hold a reference to it.
            // Make sure to not call Dispose() on Port object usually, this should only be done if
            // we want to signal that a reader not longer exists. This usually only happens when its USB is unplugged
            // and the port is considered dead.

            if (!isValid)
            {
                log.Warn(m => m("This is not a DMC reader on port {0}", Port.Descriptor));
            }
        }
        catch (Exception e)
        {
            log.Error(m => m("An error occurred initializing the reader on Port {0}.", Port.Descriptor), e);
            isValid = false;
        }

        return isValid;
    }

    protected override DmcDevice NewDevice(DmcConnectionInfo dmcConnectionInfo) =>
        new(this, dmcConnectionInfo);

    /// <summary>
    /// A Short beep sends no end-of-session command.
    /// </summary>
    protected override async Task OnSessionEnding(DmcDevice dmc, CancellationToken token, DosemeterBeep deviceBeep, bool waitForRemoval)
    {
        // Solid is checked first, so when both flags are set only one command is sent.
        if (deviceBeep.HasFlag(DosemeterBeep.Solid))
        {
            // Send the shutdown command only once as it will make an error tone once the shutdown is complete.
            await dmc.SendRequest(DmcFunctionRequestId.End_of_dose_report, token).ConfigureAwait(false);

        }
        else if (deviceBeep.HasFlag(DosemeterBeep.Slow))
        {
            // Send the shutdown command 3 times because we are going to beep "3 times" to make sure the EPD
            // received at least one of the shutdown commands.
            await dmc.SendRequest(DmcFunctionRequestId.End_of_dose_report, token).ConfigureAwait(false);
            await dmc.SendRequest(DmcFunctionRequestId.End_of_dose_report, token).ConfigureAwait(false);
            await dmc.SendRequest(DmcFunctionRequestId.End_of_dose_report, token).ConfigureAwait(false);
        }
    }

    public override void Dispose()
    {
        var portName = serialPort.PortName;
        log.Debug(m => m("Disposing DmcReader on port {0}...", portName));

        // The port and the token source are torn down only once. The streams are disposed on every
        // call.
        disposeMutex.InvokeOnce(() =>
        {
            cts.Cancel();
            cts.Dispose();

            try
            {
                serialPort.DataReceived -= SerialPort_DataReceived;
                serialPort.Close();
                serialPort.Dispose();
            }
            catch (Exception e)
            {
                log.Error(m => m("An error occurred when disposing the serial port {0}.", portName), e);
            }
        });

        transmitStream.Dispose();
        receiveStream.Dispose();
            
        log.Debug(m => m("Disposed DmcReader on port {0}.", portName));
    }

    internal async Task<bool> IsValidDmcReader(CancellationToken token) =>
        await GetDmcReaderConfiguration(token).ConfigureAwait(false) != null;

    internal async Task<DmcReaderConfigResponse> GetDmcReaderConfiguration(CancellationToken token)
    {
        DmcReaderConfigResponse configResponse = null;

        try
        {
            log.Debug(m => m("Getting the DMC reader configuration for {0}.", Port.Descriptor));

            // Either the caller cancelling or the reader being disposed aborts the request.
            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, token);
            configResponse = (DmcReaderConfigResponse)await SendCommand(DMC_READER_CONFIG_MESSAGE,
                CONFIGURATION_TIMEOUT,
                linkedCts.Token, withRetries: false).ConfigureAwait(false);

            if (configResponse != null)
            {
                log.Info(m => m("Received valid config response from DMC Reader on port {0}: {1}", Port.Descriptor,
                    JsonConvert.SerializeObject(configResponse)));
            }
            else
            {
                log.Info(m => m("No config response has been received from DMC Reader on port {0}", Port.Descriptor));
            }
        }
        catch (OperationCanceledException) when (token.IsCancellationRequested)
        {
            log.Warn(m => m("Cancelled getting the DMC reader configuration for {0}.", Port.Descriptor));
        }
        catch (OperationCanceledException) when (cts.Token.IsCancellationRequested)
        {
            log.Warn(m => m("Cancelled getting the DMC reader configuration for {0} because the reader is being disposed.",
                Port.Descriptor));
        }
        catch (Exception e)
        {
            log.Error("Error getting DMC reader configuration", e);
        }

        return configResponse;
    }

    /// <summary>
    /// This is async void, so the outer catch stops any exception from escaping onto the thread
    /// pool and crashing the process.
    /// </summary>
    protected override async void DiscoverySlidingTaskElapsed()
    {
        try
        {
            try
            {
                // If we are actively polling or performing discovery then proceed.
                if (State != DmcReaderState.Inactive)
                {
                    // Each poll tick is capped at the minimum poll interval across all attempts,
                    // and disposal cancels it early.
                    using var minimumPollIntervalCts =
                        new CancellationTokenSource(MINIMUM_POLL_INTERVAL);

                    using var pollIntervalCts =
                        CancellationTokenSource.CreateLinkedTokenSource(minimumPollIntervalCts.Token, cts.Token);

                    DmcResponse response = null;

                    // This is a special "lightweight" EPD discovery request, it is very easy to miss if we try it once.
                    // We try it up to four times where each command can take no longer than the minimum poll interval.
                    for (var i = 0; i < POLL_ATTEMPTS && !pollIntervalCts.Token.IsCancellationRequested; i++)
                    {
                        response = await SendCommand(DMC_POLL_MESSAGE,
                            MINIMUM_POLL_INTERVAL, pollIntervalCts.Token, withRetries: false).ConfigureAwait(false);

                        if (response is DetectDmcResponse detectDmcResponse)
                        {
                            // Scenario - the EPD has been discovered but has been left in discovery mode,
                            // leading to a massive battery drain on the EPD.
                            // Reminder is still up, but left in discovery mode. We send it a keep alive to bring it out of discovery mode.
                            if (State.HasFlag(DmcReaderState.InSession))
                            {
                                log.Debug(m => m("Detected {0}/{1} in keep alive poll", detectDmcResponse.DmcModel.ToDisplayString(),
                                    detectDmcResponse.SerialNumber));

                                // A different EPD in range does not keep the current session
                                // alive.
                                if (Epd?.SerialNumber != detectDmcResponse?.SerialNumber)
                                {
                                    break;
                                }

                                Epd.KeepAlive();
                            }
                            else if (State.HasFlag(DmcReaderState.InDiscovery))
                            {
                                log.Info(m => m("Detected {0}/{1}", detectDmcResponse.DmcModel.ToDisplayString(),
                                    detectDmcResponse.SerialNumber));

                                InvokeEpdDiscovered(detectDmcResponse.SerialNumber, detectDmcResponse.DmcModel);
                            }
                            else
                            {
                                break;
                            }

                            break;
                        }
                    }

                    if (response == null || response is not DetectDmcResponse)
                    {
                        log.Trace(m => m("No DMC3000 detected on port {0}.", Port.Descriptor));
                    }
                }
            }
            catch (Exception e)
            {
                log.Warn(m => m("Error whilst sending discovery command."), e);
            }
            finally
            {
                // Resetting in finally schedules the next tick even after an error. Without it,
                // discovery would stop.
                discoveryAndPollingTask.Reset();
            }
        }
        catch (Exception e)
        {
            log.Error(m => m("Unkown error whilst discovering on {0}.", serialPort.PortName), e);
        }
    }

    /// <summary>
    ///     This method sends command-based frames. Use for requests that need a response, like data requests.
    /// </summary>
    /// <param name="command"></param>
    /// <param name="timeout"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="withRetries"></param>
    internal async Task<DmcResponse> SendCommand(byte[] command, TimeSpan timeout, CancellationToken cancellationToken,
        bool withRetries = true)
    {
        DmcResponse response = null;

        // Special considerations needed for combined readers.
        if (!isCombinedReader)
        {
            // If this is a combined reader with multiple EPD ports, the actual EPD port delay will be much longer and is still processing
            // the discovery poll command (200ms). While it is not listening for the reader config command it will miss it and fail.
            // To avoid this, we are using a retry mechanism. Still adding overhead if the first attempt fails...
            withRetries = false;

            // Without retries, the single attempt gets the whole retry budget instead. For
            // example, a 2000 ms configuration timeout becomes 10000 ms.
            timeout = timeout.Multiply(DEFAULT_RETRY_COUNT);
        }

        // With retries, the combined reader policy reruns the receive up to five times, starting
        // at a 200 ms delay and backing off exponentially. Without retries, the receive runs
        // exactly once.
        Func<Func<Task<bool>>, CancellationToken, Task> retryActionExecutor = withRetries
            ? COMBINED_READER_RETRY_POLICY.ExecuteAsync
            : (func, ct) => func();

        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(
            cancellationToken,
            cts.Token);

        // Only one command may be in flight at a time. Each request clears the shared receive
        // stream before sending, so overlapping commands would read each other's bytes.
        using (await sequentialWriteLock.LockAsync(linkedCts.Token).ConfigureAwait(false))
        {
            try
            {
                await retryActionExecutor(ReceiveResponsePacket, linkedCts.Token).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                log.Debug(m => m("Failed to send command or get valid response. {0}", e.Message));
            }
        }

        // Any response whose serial number matches the current session's EPD counts as a
        // keep-alive, whatever command produced it.
        var dmc = Epd;

        if (dmc is not null)
        {
            // If we detect an EPD is connected with the same serial number we currently have a connection with, we send a keep-alive to make sure
            // the EPD will stay active. We may not get a response because the EPD may be busy sending us event data that likely takes priority.
            if (response?.SerialNumber is not null && response.SerialNumber == dmc.SerialNumber)
            {
                dmc.KeepAlive();
            }
        }

        // Any command traffic pushes the next discovery or poll tick back.
        discoveryAndPollingTask.Reset();

        return response;

        async Task<bool> ReceiveResponsePacket()
        {
            // Clear any possible stale data in the receive buffers
            receiveStream.Clear();

            transmitStream.Enqueue(command);

            using var operationTimeoutCts = new CancellationTokenSource(timeout);

            using var receiveCts = CancellationTokenSource.CreateLinkedTokenSource(
                cancellationToken, operationTimeoutCts.Token,
                cts.Token);
            
            // Loop until we get a response or the operation has been cancelled
            while (!receiveCts.IsCancellationRequested)
            {
                var resp = await receiveStream.ReadByteAsync(receiveCts.Token).ConfigureAwait(false);
                if (resp == (byte)FrameConstants.StartOfFrame)
                {
                    break;
                }
                continue;
            }
            
            // Receive entire packet up to the end-of-frame character
            var packet = await receiveStream.ReadFrameAsync(
                (byte)FrameConstants.EndOfFrame, 4096,
                receiveCts.Token).ConfigureAwait(false);

            if (packet.Length > 0)
            {
                log.Trace(m => m("Got packet of length {0}", packet.Length));

                try
                {
                    // An LDM320D answering the config message is accepted on any received frame,
                    // before the checksum is checked.
                    if (command.SequenceEqual(DMC_READER_CONFIG_MESSAGE) && IsLdm320Response(packet))
                    {
                        log.Debug(m => m(
                            "Received bytes from reader on port {0} when it has been send the DMC reader config message. We can use this to assume it is the correct port and an LDM320D reader."
                            , Port.DisplayName));

                        response = new DmcReaderConfigResponse();
                    }
                    else
                    {
                        // Find the checksum character just before the end of frame character
                        var checksumCharPos = packet.Length - 3;

                        // Get the actual checksum 
                        var expectedChecksum =
                            byte.Parse(Encoding.ASCII.GetString(packet, checksumCharPos + 1, 2),
                                System.Globalization.NumberStyles.HexNumber);

                        // And execute our calculation to see if the checksum is correct                            
                        var calculatedChecksum =
                            FrameSerializer.CalculateChecksum(packet.Take(checksumCharPos + 1));

                        var id = packet.Take(checksumCharPos + 1).ToArray();
                        
                        var decodedPacket = Encoding.UTF8.GetString(id);
                        
                        // The first command byte is the start-of-frame byte, so skipping it lines
                        // the command's type characters up with the packet, which starts after its
                        // own start-of-frame.
                        var commandAscii = Encoding.ASCII.GetString(command.Skip(1).ToArray());

                        if (expectedChecksum != calculatedChecksum)
                        {
                            log.Warn(m => m(
                                "Invalid packet, checksum mismatch: Expected:0x{0:X2} != Actual:0x{1:X2}. {2}"
                                , expectedChecksum, calculatedChecksum, decodedPacket));
                        }
                        // The response must be the same type as the command (E.g. Data request type U16 <-> Data response type U16),
                        // the data type is the first 2 chars after the start of frame character
                        else if (!commandAscii.Substring(0, 2)
                                     .Equals(decodedPacket.Substring(0, 2), System.StringComparison.OrdinalIgnoreCase))
                        {
                            log.Warn(m => m(
                                    "Invalid packet, must start with same type as command {0}: {1}"
                                    , commandAscii.Substring(0, 2), decodedPacket.Substring(0, 2)));
                        }
                        else
                        {
                            // Characters 2 and 3 hold the response type as two hex digits.
                            var responseType = byte.Parse(decodedPacket.Substring(2, 2),
                                System.Globalization.NumberStyles.HexNumber);

                            // Discovery message type code

                            if (responseType == (byte)MessageType.DiscoveryM)
                            {
                                // Discovery frames of any other length are dropped and leave the
                                // response null.
                                if (decodedPacket.Length == DISCOVERY_RESPONSE_LENGTH)
                                {
                                    response = new DetectDmcResponse
                                    {
                                        SerialNumber = decodedPacket.Substring(8, 8).Trim()
                                    };
                                }
                            }
                            // Special LDM320D reader response (0x40)
                            else if (responseType == 64)
                            {
                                // The config response is only deserialized when the frame is
                                // exactly 66 characters long.
                                if (decodedPacket.Length == 66)
                                {
                                    log.Debug(m => m(
                                        "Received a config reponse from reader on port {0}.",
                                        Port.DisplayName));

                                    response = new DmcReaderConfigResponse();

                                    response.Deserialize(id);
                                }
                                else
                                {
                                    log.Warn(m => m(
                                        "Unexpected response. Wrong packet length. Expected {0}, got {1}",
                                        66, decodedPacket.Length));
                                }
                            }
                            else
                            {
                                // Look for the header divider character
                                var headerDividerPos =
                                    packet.IndexOf(new[] { (byte)FrameConstants.HeaderDivider });

                                // Frames without a header divider are only accepted at the two ALT
                                // mode lengths. They return early and skip the CRC check.
                                if (headerDividerPos < 0)
                                {
                                    if (decodedPacket.Length == ALTMODE_RESPONSE_LENGTH)
                                    {
                                        log.Debug(m => m(
                                            "Received an ALT mode ACK data response from reader on port {0}.",
                                            Port.DisplayName));

                                        response = new DmcResponse();
                                        // In the 22-character ACK the serial number is the 6
                                        // characters at offset 14.
                                        response.SerialNumber = decodedPacket.Substring(14, 6).Trim();
                                    }
                                    else if (decodedPacket.Length == ALTMODE_G3_RESPONSE_LENGTH)
                                    {
                                        log.Debug(m => m(
                                            "Received a change protocol response from reader on port {0}.",
                                            Port.DisplayName));

                                        response = new DmcResponse();
                                    }
                                    else
                                    {
                                        log.Warn(m => m("Invalid packet, no header divider found: {0}",
                                            decodedPacket));
                                    }

                                    return response != null;
                                }
                                else
                                {
                                    log.Debug(m => m(
                                        "Received a data response from reader on port {0}.", Port.DisplayName));
                                }

                                // We can skip all characters up to and including the header divider since the data packet type
                                // is already returned in the protocol (only DMC/EPD devices use this).
                                var headerOffset = 8;

                                // Remove the header/payload/meta character from the payload
                                var payloadPlusChecksum = decodedPacket.Substring(headerDividerPos + 1,
                                    decodedPacket.Length - headerDividerPos - headerOffset);

                                // Get the 8 character CRC
                                var expectedCrc = decodedPacket.Substring(decodedPacket.Length - headerOffset, headerOffset);

                                // Convert the hex string into bytes so we can calculate the CRC32
                                var decodedPayloadPlusChecksum =
                                    HexConverter.FromString(payloadPlusChecksum).ToArray();

                                // Calculate the CRC32 - make sure you don't exclude the payload part (checksum)
                                var calculatedCrc = FrameSerializer.CalculateCrc32(payloadPlusChecksum);

                                if (calculatedCrc != expectedCrc)
                                {
                                    log.Warn(m => m(
                                        "Invalid payload, CRC mismatch: Expected:0x{0:X8} != Actual:0x{1:X8}",
                                        expectedCrc, calculatedCrc));
                                }
                                else
                                {
                                    response = new DmcResponse();

                                    response.Deserialize(decodedPayloadPlusChecksum);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    log.Error(m => m("Error deserializing response packet: {0}", packet), e);
                }
            }

            return response != null;
        }
    }

    /// <summary>
    /// The read timeout must stay below the minimum poll interval, or poll responses may be missed.
    /// </summary>
    private static ISerialPort CreateSerialPort(string portName, int baudRate = BAUD_RATE)
    {
        var serialPort = new SerialPort(portName, baudRate)
        {
            // WARNING: If the read timeout is longer than the minimum poll interval, SendCommand may never receive a response
            //      A good read timeout is where it is large enough to receive all response bytes but is within the minimal
            //      poll interval.
            ReadTimeout = 50,
            WriteTimeout = 1000,
            DtrEnable = true
        };

        return new SerialPortWrapper(serialPort);
    }

    internal enum FrameConstants : byte
    {
        StartOfFrame = 10,
        EndOfFrame = 13,
        HeaderDivider = 198
    }
}
