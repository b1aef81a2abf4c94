/*
 * Adapts a BleuIO radio on a serial port to the BluetoothReader base class. The reader owns one
 * BleuIoRadio, hands each advertisement it reports to the base scan-result processing along with
 * the current Epd, and turns reader state changes into radio scanning commands. Initialization and
 * session start both wait for the radio to be ready first. Leaving command mode clears a flag and
 * resets a two-second sliding task, and when that task elapses with the flag still clear,
 * IN_COMMAND is removed. Dispose marks the reader as disposing before it tears down the task, the
 * radio and the base, so that the task is not reset during teardown.
 */
using Sylenix.CS.Universal.Tasks;

using Sylenix.ElectronicDosemeter;
using Sylenix.IO.Bluetooth.Discovery;
using Sylenix.IO.Bluetooth.Interfaces;
using Sylenix.IO.Ports.ComPort;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Reader.Bluetooth.Interfaces;

namespace Sylenix.IO.Bluetooth.BleuIo
{
    public class BleuIoReader : BluetoothReader
    {
        #region Constructor
        public BleuIoReader
        (
            Port port,
            IBluetoothDosemeterFactory dosemeterFactory
        ) : base
        (
            port,
            dosemeterFactory
        )
        {
            var bleuIoSettings = new BleuIoSettings();

            bleuIoRadio = new BleuIoRadio(this, bleuIoSettings);
            // The matching unsubscribe happens in Dispose, before the radio itself is disposed.
            bleuIoRadio.AdvertisementReceived += BleuIoRadio_AdvertisementReceived;

            outOfCommandSlidingTask = new SlidingTask(
                action: OutOfCommandSlidingTask_Elapsed,
                delay: OUT_OF_COMMAND_TIMEOUT
            );
        }
        #endregion

        #region Fields
        private readonly BleuIoRadio bleuIoRadio;

        private readonly SlidingTask outOfCommandSlidingTask;

        /// <summary>
        /// Two seconds, the delay the sliding task waits before the elapsed callback checks whether
        /// IN_COMMAND can be dropped.
        /// </summary>
        private static readonly TimeSpan OUT_OF_COMMAND_TIMEOUT = TimeSpan.FromMilliseconds(2000.0);

        private enum DisposalState
        {
            NotDisposed = 0,
            Disposing = 1,
            Disposed = 2
        }

        /// <summary>
        /// Set by SetInCommandState and read when the sliding task elapses; true at that moment
        /// keeps IN_COMMAND in place.
        /// </summary>
        private bool isInCommand;

        /// <summary>
        /// Only NotDisposed lets SetInCommandState reset the sliding task.
        /// </summary>
        private DisposalState disposalState = DisposalState.NotDisposed;
        #endregion

        #region Properties
        private static ILogger log => LogHelper.GetLogger<BleuIoReader>();
        #endregion

        #region IDisposable Implementation
        public override void Dispose()
        {
            try
            {
                // Set before the sliding task is disposed, so a concurrent
                // SetInCommandState(false) stops resetting it.
                disposalState = DisposalState.Disposing;

                outOfCommandSlidingTask.Dispose();

                bleuIoRadio.AdvertisementReceived -= BleuIoRadio_AdvertisementReceived;
                bleuIoRadio.Dispose();

                base.Dispose();
            }
            finally
            {
                // Reached even if a teardown step throws, so resets stay blocked afterwards.
                disposalState = DisposalState.Disposed;
            }
        }
        #endregion

        #region BluetoothReader Implementation
        /// <summary>
        /// Any exception from the wait, including one raised through the token, is logged and
        /// reported as false instead of being thrown.
        /// </summary>
        public override async Task<bool> TryInitialize(CancellationToken token)
        {
            log.Debug(m => m("Initializing {0} on port {1}...", nameof(BleuIoReader), Port.Descriptor));

            var success = false;

            try
            {
                success = await bleuIoRadio
                    .WaitForRadioReady(token)
                    .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                log.Error(m => m("An error occurred initializing the reader on Port {0}.", Port.Descriptor), e);

                success = false;
            }

            return success;
        }

        public override async Task<IElectronicDosemeter?> StartSession(
            IDosemeterConnectionInfo connectionInfo,
            CancellationToken token
        )
        {
            // Unlike TryInitialize, exceptions from this wait reach the caller, and the base
            // session start runs only once the wait completes.
            await bleuIoRadio
                .WaitForRadioReady(token)
                .ConfigureAwait(false);

            var epd = await base
                .StartSession(
                    connectionInfo,
                    token
                );

            return epd;
        }

        /// <summary>
        /// Every session built here shares this reader's ID and the single radio instance.
        /// </summary>
        protected override IBluetoothSession CreateBluetoothSession(
            string serialNo,
            ulong bluetoothAddress
        )
            => new BleuIoSession
            (
                readerId: ID,
                adapter: bleuIoRadio,
                serialNumber: serialNo,
                bluetoothAddress: bluetoothAddress
            );

        /// <summary>
        /// Reader states are reduced to scan states, and radio commands go out only when the scan
        /// state differs. Example: Standard to MinimumRSSI first calls StopScanning and then
        /// StartScanning with the max RSSI filter, while two states that map to the same scan state
        /// send nothing.
        /// </summary>
        protected override async Task OnStateChanged(
            BluetoothReaderState oldState,
            BluetoothReaderState newState,
            CancellationToken cancellationToken
        )
        {
            var oldScanState = oldState.ToScanState();
            var newScanState = newState.ToScanState();

            log.Debug(m => m(
                "Bluetooth state changed from {0} to {1}. (oldScanState: {2}, newScanState: {3})",
                oldState,
                newState,
                oldScanState,
                newScanState
            ));

            if (oldScanState != newScanState)
            {
                // The old mode is stopped before the new one starts, so the two scan modes are
                // never requested together.
                switch (oldScanState)
                {
                    case ScanState.Standard:
                    case ScanState.MinimumRSSI:
                    {
                        await bleuIoRadio
                            .StopScanning()
                            .ConfigureAwait(false);
                        break;
                    }

                    case ScanState.Polling:
                    {
                        await bleuIoRadio
                            .StopPollScanning()
                            .ConfigureAwait(false);
                        break;
                    }

                    default:
                        break;
                }

                switch (newScanState)
                {
                    case ScanState.MinimumRSSI:
                    {
                        // The filter is read from the base at the moment of the transition.
                        var maxRssiFilter = GetMaxRssiFilter();

                        await bleuIoRadio
                            .StartScanning(
                                rssiFilter: maxRssiFilter
                            )
                            .ConfigureAwait(false);

                        break;
                    }

                    case ScanState.Standard:
                        await bleuIoRadio
                            .StartScanning(rssiFilter: null)
                            .ConfigureAwait(false);
                        break;

                    case ScanState.Polling:
                        // Polling targets the current Epd's address. Without an Epd, the old mode
                        // has already been stopped, so the radio is left not scanning and only a
                        // warning is logged.
                        if (Epd != null)
                        {
                            await bleuIoRadio
                                .StartPollScanning(Epd.BluetoothAddress)
                                .ConfigureAwait(false);
                        }
                        else
                        {
                            log.Warn("Unable to start poll scanning when EPD is null.");
                        }
                        break;

                    default:
                        break;
                }
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Epd may be null here, and it is passed through unchanged.
        /// </summary>
        private void BleuIoRadio_AdvertisementReceived(
            object? sender,
            BluetoothScanResult scanResult
        )
            => ProcessScanResult(
                scanResult: scanResult,
                epd: Epd
            );
        #endregion

        #region General
        /// <summary>
        /// Entering command mode adds IN_COMMAND before the flag is raised. Leaving clears the flag
        /// at once but leaves the state removal to the sliding task. Example: a leave followed by a
        /// new entry before the task elapses leaves the flag true, so the elapsed callback removes
        /// nothing.
        /// </summary>
        internal async Task SetInCommandState(
            bool inCommandState,
            CancellationToken cancellationToken
        )
        {
            if (inCommandState)
            {
                await AddState(
                    state: BluetoothReaderState.IN_COMMAND,
                    cancellationToken: cancellationToken
                )
                .ConfigureAwait(false);

                isInCommand = true;
            }
            else
            {
                isInCommand = false;

                if (disposalState == DisposalState.NotDisposed)
                {
                    outOfCommandSlidingTask.Reset();
                }
            }
        }

        /// <summary>
        /// The flag is checked when the task elapses. The removal then runs as an unawaited
        /// Task.Run with CancellationToken.None, so errors are only logged.
        /// </summary>
        private void OutOfCommandSlidingTask_Elapsed()
        {
            if (isInCommand == false)
            {
                _ = Task.Run(async () =>
                {
                    try
                    {
                        await RemoveState(
                            state: BluetoothReaderState.IN_COMMAND,
                            cancellationToken: CancellationToken.None
                        )
                        .ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        log.Error
                        (
                            m => m("An error occurred when handling the out-of-command sliding task elapsed event."),
                            e
                        );
                    }
                });
            }
        }

        internal void KeepSessionAlive()
        {
            // The keep-alive is sent only when a session has started and an Epd exists. Otherwise
            // the call does nothing.
            if (State.HasFlag(BluetoothReaderState.SESSION_STARTED) &&
                Epd != null)
            {
                KeepAlive(Epd);
            }
        }
        #endregion
    }
}
