/*
 * Drives an EPD reader over a stream: a background loop polls for devices with a discovery frame,
 * StartSession opens a session with one device by sending a connect frame with retries, and
 * EndSession sends a disconnect frame that can carry an end-of-session beep. One FrameController
 * carries every frame and is switched between discovery and reliable modes as sessions start and
 * end. The State setter starts the discovery loop when the new value is exactly Discovery and
 * cancels it when the old value was exactly Discovery. The running loop's token source is shared
 * under a lock so sessions, disposal and newer loops can cancel it.
 */
using Sylenix.ElectronicDosemeter;
using Sylenix.ElectronicDosemeter.Discovery;
using Sylenix.EpdReader.Controllers;
using Sylenix.EpdReader.Discovery;
using Sylenix.EpdReader.Extensions;
using Sylenix.EpdReader.Framing;
using Sylenix.EpdReader.Serialization;
using Sylenix.EpdReader.SessionLayer;
using Sylenix.EpdReader.SessionLayer.Models;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

#pragma warning disable CA2252

namespace Sylenix.EpdReader;

public class EpdReader : ElectronicDosemeterReader<EpdDevice, EpdConnectionInfo>
{
    #region Private/Protected members

    /// <summary>
    /// Baud rate used while polling; a session end or removal returns the reader to it.
    /// </summary>
    public const uint DISCOVERY_BAUD_RATE = 9600;

    /// <summary>
    /// Built once and reused by every poll of the discovery loop.
    /// </summary>
    private static readonly FrameData DISCOVERY_FRAME = FrameBuilder.CreateDiscoveryFrame();

    protected readonly EpdReaderOptions options;

    private readonly FrameController frameController;

    /// <summary>
    /// Synchronize access to <see cref="discoveryCts"/> across threads.
    /// </summary>
    private readonly object discoveryLock = new();

    /// <summary>
    /// Token source of the running discovery loop, or null when none runs; replaced by
    /// ResumeDiscovery and only cleared by the loop that installed it.
    /// </summary>
    private CancellationTokenSource? discoveryCts;

    /// <summary>
    /// Flag set: Session and Discovery are added and removed with |= and &amp;= so either can be
    /// held at once.
    /// </summary>
    private EpdReaderState state = EpdReaderState.Inactive;

    /// <summary>
    /// Device in session; set once a connect frame is answered and cleared by the device's Removed
    /// handler.
    /// </summary>
    private EpdDevice? epd;

    private uint baudRate = DISCOVERY_BAUD_RATE;

    #endregion

    public EpdReader(Stream stream, EpdReaderOptions? options = null)
    {
        this.options = options ?? new EpdReaderOptions();

        frameController = new FrameController(stream);
    }

    /// <summary>
    /// Cancels any discovery loop before disposing the frame controller; a device in session is not
    /// disposed here.
    /// </summary>
    public override void Dispose()
    {
        lock (discoveryLock)
        {
            discoveryCts?.Cancel();
        }
        frameController.Dispose();
    }

    /// <summary>
    /// Built on every access, so once a device is in session each message is prefixed with its
    /// serial number.
    /// </summary>
    protected virtual ILogger log
    {
        get
        {
            var log = LogHelper.GetLogger(this.GetType());
            var epd = Epd;
            if (epd is not null)
            {
                log = log.WithFormat($"{epd.SerialNumber} | {{0}}");
            }

            return log;
        }
    }

    public EpdDevice? Epd
    { 
        get => epd; 
        set => epd = value; 
    }

    public EpdReaderState State 
    { 
        get => state;
        // OnStateChanging runs before the field is stored, so it sees both the old and new values.
        set
        {
            OnStateChanging(state, value);
            state = value;
        }
    }

    public uint BaudRate 
    {
        get => baudRate;
        // The hook receives the old and new rates before the new one is stored.
        set
        {
            OnBaudRateChanging(baudRate, value);
            baudRate = value;
        }
    }

    public override async Task<IElectronicDosemeter> StartSession(IDosemeterConnectionInfo connectionInfo, CancellationToken token)
    {
        if (connectionInfo is not EpdConnectionInfo epdConnectionInfo)
        {
            throw new ArgumentException($"Connection information is not a {nameof(EpdConnectionInfo)}", nameof(connectionInfo));
        }

        // A SerialNo that is not a plain unsigned integer (empty, negative or too large) is
        // rejected before any frame is sent.
        if (!uint.TryParse(epdConnectionInfo.SerialNo, out uint serialNumber))
        {
            throw new DosemeterException(DosemeterExceptionMessage.InvalidSerialNumber);
        }

        var device = await StartSession(serialNumber, epdConnectionInfo, token).ConfigureAwait(false);
        return device;
    }

    public async Task<EpdDevice> StartSession(uint serialNumber, EpdConnectionInfo connectionInfo, CancellationToken token)
    {
        // Only one session may be open; Epd is cleared by the Removed handler, not by EndSession.
        if (Epd is not null)
        {
            throw new InvalidOperationException($"EPD {serialNumber}/{connectionInfo.EpdGeneration} is already in session. Call {nameof(this.EndSession)}() first.");
        }

        log.Info(m => m("Starting session with EPD/{0} ({1})...", serialNumber, connectionInfo.EpdGeneration));

        Epd?.DeviceRemoved();

        try
        {
            // If running discovery loop while session is starting...
            // Stop it and instead use the session to connect.
            // We can start a new discovery loop once connected or when the session ends.
            lock (discoveryLock)
            {
                discoveryCts?.Cancel();
            }

            // If the state was exactly Discovery, this change also cancels the loop through
            // OnStateChanging; Discovery|Session does not equal Discovery, so the loop is not
            // restarted.
            State |= EpdReaderState.Session;

            // FrameController needs to begin with non-reliable discovery frames.
            frameController.SetDiscoveryMode(isDiscovery: true);

            var connectFrame = FrameBuilder.CreateConnectFrame(
                serialNumber,
                options.GetMaxBaudRate(),
                connectionInfo.EpdGeneration);

            // Try to connect
            FrameData? frameResponse = null;
            int connectAttempts = 0;
            // Post-increment counts attempts from 1: with MaximumRetryAttempts of 3, up to three
            // connect frames are sent, each waiting ConnectTimeout, and only the first two
            // timeouts are logged. A limit of 0 sends nothing.
            while (!token.IsCancellationRequested && frameResponse == null && connectAttempts++ < options.MaximumRetryAttempts)
            {
                frameResponse = await frameController.WriteAsync(connectFrame, FrameType.Discovery, token, timeout: options.ConnectTimeout).ConfigureAwait(false);

                if ((frameResponse == null) && (connectAttempts < options.MaximumRetryAttempts))
                {
                    log.Debug(m => m("Timeout ({0}ms) occurred whilst trying to connect to {1} EPD {2}. Attempt {3}/{4}",
                        options.ConnectTimeout.TotalMilliseconds, connectionInfo.EpdGeneration, serialNumber, connectAttempts, options.MaximumRetryAttempts));

                    continue;
                }
            }

            // Every attempt timed out or the token was cancelled: the Session flag is dropped and
            // the epd field, still null after the guard above, is returned instead of a device.
            if (frameResponse == null)
            {
                log.Debug(m => m("Failed to start session with EPD/{0} ({1}) after {2} attempts. Each attempt timed out.",
                    serialNumber, connectionInfo.EpdGeneration, connectAttempts));

                State &= ~EpdReaderState.Session;

                return epd;
            }

            log.Info(m => m("Session started with EPD/{0} ({1}).", serialNumber, connectionInfo.EpdGeneration));

            // Mk2 sessions keep using discovery-mode frames; other generations switch to reliable
            // mode, and only TruDose raises the baud rate.
            frameController.SetDiscoveryMode(isDiscovery: (connectionInfo.EpdGeneration == EpdGeneration.Mk2));
            RequestMaxBaudRate(connectionInfo.EpdGeneration);

            Epd = new EpdDevice(frameController, options, connectionInfo);

            // When the device is removed, make sure we set the reader up right for discovery
            EventHandler? deviceRemoved = null;
            // Declared before assignment so the lambda can unsubscribe itself. Clearing the
            // Session flag last restarts discovery if the remaining state is exactly Discovery.
            deviceRemoved = new EventHandler(
                (obj, args) =>
                {
                    log.Info(m => m("Session ended with EPD/{0} ({1}).", serialNumber, connectionInfo.EpdGeneration));

                    var device = (EpdDevice)obj;
                    device.Removed -= deviceRemoved;
                    device.Dispose();

                    RequestDiscoveryBaudRate();
                    Epd = null;
                    State &= ~EpdReaderState.Session;
                });
            Epd.Removed += deviceRemoved;
        }
        catch (Exception e)
        {
            log.Info(m => m("Failed to start session with EPD/{0} ({1}).", serialNumber, connectionInfo.EpdGeneration), exception: e);

            // Any failure drops the Session flag before rethrowing, so a later StartDiscovery or
            // session can proceed.
            State &= ~EpdReaderState.Session;
            throw;
        }

        return Epd;
    }

    public override async Task EndSession(IElectronicDosemeter device, CancellationToken token, DosemeterBeep deviceBeep = DosemeterBeep.None,
        bool waitForRemoval = true)
    {
        if (device is not EpdDevice epdDevice)
        {
            throw new ArgumentException($"The device must be of type {nameof(EpdDevice)}", nameof(device));
        }

        log.Info(m => m("Ending session with {0}...", epdDevice));

        // Delay before ending session to allow Mk2 Epd's which may be still performing STANDUP alarm
        // from MinuteTimer command 
        if (epdDevice.EpdGeneration == EpdGeneration.Mk2)
        {
            // Mk2 devices may still be sounding a STANDUP alarm, so the disconnect waits one
            // SessionPollInterval.
            await Task.Delay(options.SessionPollInterval).ConfigureAwait(false);
        }

        // None maps to Off, Intermittent to ContinuousSingle, and any other value to
        // IntermittentSingleFast; the beep lasts 0, 500 or 2500 ms respectively.
        var alarmPattern = deviceBeep switch
        {
            DosemeterBeep.None => AlarmPattern.Off,
            DosemeterBeep.Intermittent => AlarmPattern.ContinuousSingle,
            _ => AlarmPattern.IntermittentSingleFast,
        };

        // Determine end of session beep duration
        var beepDuration = deviceBeep switch
        {
            DosemeterBeep.None => TimeSpan.Zero,
            DosemeterBeep.Intermittent => TimeSpan.FromMilliseconds(500),
            _ => TimeSpan.FromMilliseconds(2500)
        };

        bool beepViaTestSound = false;

        // Attempt to trigger the "TestSound" setting (included in all TruDose models)
        // to beep the device on disconnect if the EpdGeneration is supported.
        if (epdDevice.EpdGeneration == EpdGeneration.TruDose &&
            deviceBeep != DosemeterBeep.None)
        {
            try
            {
                const byte interval = 1; // All beeps should be intermittent.
                var maxVolume = (byte)(deviceBeep == DosemeterBeep.Intermittent ? 1 : 0);
                await epdDevice.WriteTestSound(token, (byte)alarmPattern, interval, maxVolume, beepDuration).ConfigureAwait(false);

                beepViaTestSound = true;
            }
            catch (Exception e)
            {
                log.Warn(m => m("Failed to sound TestSound on end of session; Please set TestSound permission to Open on the EPD for reliable beep. Falling back to the disconnect beep. {0}", e.Message));
            }
        }

        // Attempt to use disconnect beep as an alternative way to beep the device on disconnect.
        bool beepViaDisconnect = (beepDuration > TimeSpan.Zero && !beepViaTestSound);

        // Example: an Mk2 with Intermittent skips TestSound, so beepViaDisconnect is true and the
        // frame carries HighTone|HighVolume|SounderEnabled, ContinuousSingle and 500 ms. A
        // successful TestSound leaves None, Off and zero.
        var alarmConfigOptions = !beepViaDisconnect
            ? AlarmConfigOptions.None
            : deviceBeep == DosemeterBeep.Intermittent
                ? AlarmConfigOptions.HighTone | AlarmConfigOptions.HighVolume | AlarmConfigOptions.SounderEnabled
                : AlarmConfigOptions.HighVolume | AlarmConfigOptions.SounderEnabled;

        // Only attempt to beep via disconnect if we didn't successfully use TestSound
        var disconnectAlarmPattern = beepViaDisconnect
            ? alarmPattern
            : AlarmPattern.Off;

        var disconnectBeepDuration = !beepViaDisconnect
            ? TimeSpan.Zero
            : beepDuration;

        // Zero timeout because the disconnect direction has no acknowledgement to wait for.
        const int disconnectTimeoutMs = 0;

        // Channel direction: Software -> Device (disconnect) has no ACK
        var disconnectFrame = FrameBuilder.CreateDisconnectFrame(
            epdDevice.EpdGeneration,
            epdDevice.SerialNumberInt,
            alarmConfigOptions,
            disconnectAlarmPattern,
            disconnectBeepDuration);

        // Mirrors the mode chosen after connecting: Mk2 stays on discovery frames, others use
        // reliable frames.
        var frameType = (epdDevice.EpdGeneration == EpdGeneration.Mk2)
            ? FrameType.Discovery
            : FrameType.Reliable;

        // You shouldn't expect a response from the terminate session (got one occasionally from the TruDose but unreliable)
        var frameResponse = await frameController.WriteAsync(
            disconnectFrame,
            frameType,
            token,
            timeout: TimeSpan.FromMilliseconds(disconnectTimeoutMs)).ConfigureAwait(false);

        // Cleared before waiting for removal, so a pending Discovery state resumes polling now
        // rather than after the device leaves.
        State &= ~EpdReaderState.Session;

        if (waitForRemoval)
        {
            // The beep duration is passed on so the removal wait can account for the device still
            // sounding.
            await WaitForRemoval(epdDevice, beepDuration, token).ConfigureAwait(false);
        }
        else
        {
            // sending this event means the device disposes device and stream,
            // so give a little bit of buffer for a frame to be acknowledged
            await Task.Delay(100).ConfigureAwait(false);

            epdDevice.DeviceRemoved();
        }
    }

    /// <summary>
    /// Waits for the device's Removed event or cancellation. The finally block always unsubscribes
    /// and calls DeviceRemoved, so the device is torn down even when the wait is cancelled.
    /// </summary>
    private async Task WaitForRemoval(EpdDevice device, TimeSpan endSessionBeepDuration, CancellationToken token)
    {
        log.Info(m => m("Waiting for {0} to be removed from the reader", device));

        if (device.EpdGeneration == EpdGeneration.TruDose)
        {
            // TruDose is switched back to discovery baud and mode here so removal can be noticed.
            RequestDiscoveryBaudRate();
            frameController.SetDiscoveryMode(isDiscovery: true);
        }

        device.AwaitRemoval(endSessionBeepDuration);

        // Asynchronous continuations keep the code after the await from running inline on the
        // thread that raises Removed.
        var tcs = new TaskCompletionSource<object?>(TaskCreationOptions.RunContinuationsAsynchronously);

        EventHandler handler = (obj, response) => tcs.TrySetResult(null);
        device.Removed += handler;

        try
        {
            // Cancelling the token faults the await with a cancellation exception; the finally
            // block still runs.
            using (token.Register(() => tcs.TrySetCanceled()))
            {
                await tcs.Task.ConfigureAwait(false);

                log.Debug(m => m("{0} has been removed from the reader", device));
            }
        }
        finally
        {
            device.Removed -= handler;
            device.DeviceRemoved();
        }
    }

    /// <summary>
    /// Only records the flag; the loop starts through OnStateChanging when the resulting state is
    /// exactly Discovery, so during a session it begins once the Session flag is cleared.
    /// </summary>
    public override Task StartDiscovery(CancellationToken cancellationToken)
    {
        State |= EpdReaderState.Discovery;
        return Task.CompletedTask;
    }

    public override Task StopDiscovery(CancellationToken cancellationToken)
    {
        // Cancels the loop only when the previous state was exactly Discovery.
        State &= ~EpdReaderState.Discovery;
        return Task.CompletedTask;
    }

    private void RequestMaxBaudRate(EpdGeneration epdType)
    {
        // Only TruDose gets a baud-rate change; other generations stay at the discovery rate.
        switch (epdType)
        {
            case EpdGeneration.TruDose:
                log.Debug(m => m("Requesting reader baud rate at {0}", options.MaxBaudRate));

                BaudRate = options.GetMaxBaudRate();
                break;
        }
    }

    private void RequestDiscoveryBaudRate()
    {
        log.Debug(m => m("Requesting reader baud rate at {0}", DISCOVERY_BAUD_RATE));

        BaudRate = DISCOVERY_BAUD_RATE;
    }

    /// <summary>
    /// Async void, so nothing can observe its exceptions; the outer catch logs them instead. Code
    /// runs synchronously up to the first await, so the new token source is installed before the
    /// caller's State setter returns.
    /// </summary>
    private async void ResumeDiscovery()
    {
        CancellationTokenSource? localCts = null;
        CancellationTokenRegistration ctr = default;

        try
        {
            localCts = new CancellationTokenSource();
            ctr = localCts.Token.Register(() =>
            {
                log.Debug("Discovery loop cancellation requested.");
            });

            lock (discoveryLock)
            {
                // Any older loop is cancelled and this loop's source takes its place under the
                // lock.
                discoveryCts?.Cancel();
                discoveryCts = localCts;
            }

            log.Debug("Discovery loop started.");

            while (!localCts.IsCancellationRequested)
            {
                try
                {
                    // The poll interval serves as the reply timeout here and again as the delay
                    // below, so one cycle lasts up to twice that interval.
                    var frameData = await frameController.WriteAsync(
                        DISCOVERY_FRAME,
                        FrameType.Discovery,
                        localCts.Token,
                        timeout: options.DiscoveryPollInterval).ConfigureAwait(false);

                    if (frameData is not null)
                    {
                        EpdDiscoveredEventArgs? args = null;

                        // Error replies are logged and ignored; an Mk2 reply is addressed by the
                        // frame, a TruDose StartImmediate reply by the address in its acknowledge
                        // data.
                        if (frameData.Session.Control.ControlMessageId == ControlMessageId.Error)
                        {
                            if (frameData.Session.Data is Mk2ErrorSessionData mk2ErrorSessionData)
                            {
                                log.Warn(m => m("EPD {0}/{1} returned error code '{2}' in response to discovery request. Ignoring",
                                    frameData.Address.Address, EpdGeneration.Mk2, mk2ErrorSessionData.ErrorCode));
                            }
                            else
                            {
                                log.Warn(m => m("EPD {0}/{1} returned and unknown error in response to discovery request. Ignoring",
                                    frameData.Address.Address, EpdGeneration.Mk2));
                            }
                        }
                        else if (frameData.Session.Control.ControlMessageId == ControlMessageId.Mk2Discovery)
                        {
                            args = new EpdDiscoveredEventArgs(ID, frameData.Address.Address, EpdGeneration.Mk2);
                        }
                        else if (frameData.Session.Control.ControlMessageId == ControlMessageId.StartImmediate)
                        {
                            if (frameData.Session.Data is StartAcknowledgeData startAcknowledgeData)
                            {
                                args = new EpdDiscoveredEventArgs(ID, startAcknowledgeData.Address, EpdGeneration.TruDose);
                            }
                        }

                        if (args is not null)
                        {
                            log.Info(m => m("Detected {0}.", args));

                            OnEpdDiscovered(args);
                        }
                    }

                    // Returning here skips the delay once cancelled; the finally block still
                    // cleans up.
                    if (localCts.IsCancellationRequested)
                    {
                        return;
                    }

                    await Task.Delay(options.DiscoveryPollInterval, localCts.Token).ConfigureAwait(false);
                }
                catch (OperationCanceledException) when (localCts.IsCancellationRequested)
                {
                    log.Debug("Discovery was cancelled.");
                }
                catch (Exception e)
                {
                    log.Warn(m => m("An error occurred during discovery."), e);
                }
            }
        }
        catch (Exception e)
        {
            log.Error(m => m("An error occurred during discovery. Discovery may have been aborted."), e);
        }
        finally
        {
            lock (discoveryLock)
            {
                // Only clears the shared field if no newer loop has replaced it, so that loop
                // stays cancellable.
                if (discoveryCts == localCts)
                {
                    discoveryCts = null;
                }
            }

            ctr.Dispose();

            localCts?.Dispose();

            log.Debug("Discovery loop ended.");
        }
    }

    private void OnStateChanging(EpdReaderState oldValue, EpdReaderState newValue)
    {
        // Exact equality: a state of Discovery|Session does not match, so only a pure Discovery
        // state counts as running discovery.
        if (oldValue == EpdReaderState.Discovery)
        {
            log.Info(m => m($"Stopping discovery."));

            lock (discoveryLock)
            {
                discoveryCts?.Cancel();
            }
        }

        if (newValue == EpdReaderState.Discovery)
        {
            log.Info(m => m($"Starting discovery."));

            // Discovery mode is set before the loop sends its first frame.
            frameController.SetDiscoveryMode(isDiscovery: true);
            ResumeDiscovery();
        }
    }

    /// <summary>
    /// Called with the old and new rates before BaudRate stores the new value; the base version
    /// does nothing.
    /// </summary>
    protected virtual void OnBaudRateChanging(uint oldValue, uint newValue)
    {
    }
}
