/*
 * Reads raw bytes from a serial port and hands them to a composite provider built from two child
 * providers for deserialization. StartReceiving opens the port through the ThreadEnforcer and sets
 * SerialConnectionStatus to Connected. The property-change handler attached in the constructor
 * reacts to that by starting a background loop that calls Deserialize on the shared ChannelStream
 * while the status stays Connected. The DataReceived handler copies available bytes into that
 * stream, and StopReceiving unhooks and closes the port. Opening, reading and closing the port
 * here all run through the same ThreadEnforcer.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BraviTra.Telemetry;
using QualaNor.Providers;
using QualaNor.Providers.Auto;
using QualaNor.Providers.Cnet;
using QualaNor.Providers.IO;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.CS.Universal.Converters;
using Sylenix.Logging;
using Sylenix.ModelView;
using Sylenix.IO.Ports.ComPort;

namespace BraviTra.Telemetry.Uwp
{
    /// <summary>
    /// This is a Windows-only implementation of a ComPort Telemetry Receiver.
    /// </summary>
    public class UwpPortReceiver : TelemetryReceiver
    {
        /// <summary>
        /// Passed to the ChannelStream constructor; it is separate from the 2048-byte
        /// ReadBufferSize set on the SerialPort itself.
        /// </summary>
        private const int READ_BUFFER_SIZE = 4096;
        private readonly Provider[] childProviders;
        private readonly AutoProvider provider;
        /// <summary>
        /// Not readonly because it is created in StartReceiving, so it stays null until the first
        /// start and StopReceiving checks for that.
        /// </summary>
        private SerialPort serialPort;
        /// <summary>
        /// Every open, read and close of serialPort in this class goes through this object.
        /// </summary>
        private readonly ThreadEnforcer threadEnforcer;
        /// <summary>
        /// Hand-off between the DataReceived handler, which enqueues byte chunks, and the
        /// deserialization loop, which reads from it.
        /// </summary>
        private readonly ChannelStream channelStream;

        /// <summary>
        /// Fetched from LogHelper on each access rather than stored in a field.
        /// </summary>
        private static ILogger log
        {
            get
            {
                return LogHelper.GetLogger<UwpPortReceiver>();
            }
        }

        public UwpPortReceiver(Port port)
            : base(port)
        {
            threadEnforcer = new ThreadEnforcer();
            channelStream = new ChannelStream(null, READ_BUFFER_SIZE);

            // Without this handler, bytes would still be enqueued after the port opens, but no
            // loop would ever deserialize them.
            this.AttachPropertyChanged<UwpPortReceiver>(
                m => m.SerialConnectionStatus,
                OnSerialConnectionStatusChanged,
                true);

            childProviders = new Provider[]
            {
                new DntProvider(),
                new CnetProvider()
            };

            // Both this composite and each child provider are disposed separately in Dispose.
            provider = AutoProvider.Create(childProviders);
        }

        public override void Dispose()
        {
            log.Debug(m => m("Disposing UwpPortReceiver on port {0}...", DisplayName));
            base.Dispose();

            this.DetachPropertyChanged<UwpPortReceiver>(
                    m => m.SerialConnectionStatus,
                    OnSerialConnectionStatusChanged,
                    false);

            threadEnforcer.Dispose();
            channelStream.Dispose();

            foreach (var childProvider in childProviders)
            {
                childProvider.Dispose();
            }

            provider.Dispose();

            log.Debug(m => m("Disposed UwpPortReceiver on port {0}.", DisplayName));
        }

        public override async Task StartReceiving(CancellationToken cancellationToken)
        {
            try
            {
                // Returns early when already Connected, so a repeated call does not create a
                // second SerialPort.
                if (SerialConnectionStatus == ConnectionStatus.Connected)
                    return;

                log.Debug(m => m("Opening connection to CNET on port {0}...", DisplayName));
                SerialConnectionStatus = ConnectionStatus.Connecting;

                // ConfigureAwait(false) lets the status update after opening run on any thread
                // rather than the caller's context.
                await threadEnforcer.Run(() =>
                {
                    // 115200 baud, 8 data bits, no parity; the 50 ms timeouts bound how long a
                    // single Read or Write call can block.
                    serialPort = new SerialPort(Port.Descriptor, 115200)
                    {
                        Parity = Parity.None,
                        DataBits = 8,
                        ReadTimeout = 50,
                        WriteTimeout = 50,
                        ReadBufferSize = 2048
                    };

                    // Hooked before Open so data arriving right after the port opens still raises
                    // the handler.
                    serialPort.DataReceived += SerialPort_DataReceived;
                    serialPort.Open();

                }).ConfigureAwait(false);

                // Through the handler attached in the constructor, this change is what starts the
                // deserialization loop.
                SerialConnectionStatus = ConnectionStatus.Connected;
                log.Debug(m => m("Opened connection to CNET on port {0}.", DisplayName));
            }
            catch (Exception e)
            {
                log.Error(m => m("An error occurred when opening a connection to port {0}.", DisplayName), e);
                // The exception is logged and swallowed, so the caller's task completes normally
                // and only the status shows the failure.
                SerialConnectionStatus = ConnectionStatus.Disconnected;
            }
        }

        /// <summary>
        /// async void because it is an event handler; the outer try/catch keeps exceptions from
        /// escaping it.
        /// </summary>
        private async void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                var serial = (SerialPort)sender;

                // Only character and end-of-file events lead to a read.
                if (e.EventType == SerialData.Chars || e.EventType == SerialData.Eof)
                {
                    byte[] buffer = null;

                    await threadEnforcer.Run(() =>
                    {
                        // Checked inside the enforcer because StopReceiving may have closed the
                        // port between the event firing and this code running.
                        if (serial.IsOpen)
                        {
                            buffer = new byte[serial.BytesToRead];
                            // Read may return fewer bytes than requested; for example, with
                            // BytesToRead 10 and 7 read, the array is trimmed to 7 bytes. With 0
                            // read, nothing is enqueued.
                            var read = serial.Read(buffer, 0, buffer.Length);
                            Array.Resize(ref buffer, read);

                            if (buffer.Length > 0)
                            {
                                log.Trace(m => m("We received {0} bytes: {1}", buffer.Length,
                                    HexConverter.ToString(buffer)));
                                channelStream.Enqueue(buffer);
                            }
                        }
                    }).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                log.Error(m => m("An error occurred when handling the data received event from {0}.", (sender as SerialPort)?.PortName), ex);
            }
        }

        public override async Task StopReceiving(CancellationToken cancellationToken)
        {
            try
            {
                log.Debug(m => m("Stopping receiving data from port {0}...", DisplayName));
                SerialConnectionStatus = ConnectionStatus.Disconnecting;

                await threadEnforcer.Run(() =>
                {
                    if (serialPort != null)
                    {
                        // Unhooked before Close so no further reads are started on a port that is
                        // being closed.
                        serialPort.DataReceived -= SerialPort_DataReceived;
                        serialPort.Close();
                        serialPort.Dispose();
                    }
                }).ConfigureAwait(false);

                // Makes the loop condition false, so the loop ends after its current Deserialize
                // call returns.
                SerialConnectionStatus = ConnectionStatus.Disconnected;

                log.Debug(m => m("Stopped receiving data from port {0}.", DisplayName));
            }
            catch (Exception e)
            {
                log.Error(m => m("An error occurred when closing a connection to port {0}.", DisplayName), e);
            }
        }

        public override Task<bool> TryInitialize(CancellationToken token)
        {
            // There is nothing to prepare before receiving, so success is reported
            // unconditionally.
            return Task.FromResult<bool>(true);
        }

        private void OnSerialConnectionStatusChanged(object sender, PropertyChangedEventArgs args)
        {
            try
            {
                log.Debug(m => m("Serial connection status on serial port {0} has changed to {1}.",
                    DisplayName, SerialConnectionStatus));

                // Only the Connected state starts a loop; the other states are just logged.
                if (SerialConnectionStatus == ConnectionStatus.Connected)
                {
                    TelemetryReceiverStatus = TelemetryReceiverStatus.Waiting;

                    // The task is not awaited, so its own try/catch is the only place its failures
                    // are logged.
                    Task.Run(async () =>
                    {
                        try
                        {
                            try
                            {
                                log.Debug(m => m("CNET provider has started processing data stream from port {0}.", DisplayName));

                                // The status is checked only between Deserialize calls, not during
                                // one.
                                while (SerialConnectionStatus == ConnectionStatus.Connected)
                                {
                                    await this.Deserialize(provider, channelStream).ConfigureAwait(false);
                                }
                            }
                            finally
                            {
                                log.Debug(m => m("CNET provider has stopped processing data stream from port {0}.", DisplayName));
                                // Runs whether the loop ended normally or threw, so the receiver
                                // status always returns to None before any error is logged.
                                TelemetryReceiverStatus = TelemetryReceiverStatus.None;
                            }
                        }
                        catch (Exception e)
                        {
                            log.Error(m => m("Failed to deserialize stream from serial port {0}.", DisplayName), e);
                        }
                    });
                }
            }
            catch (Exception e)
            {
                log.Error(m => m("An error occurred when processing the OnSerialConnectionStatusChanged event handler on serial port {0}.",
                    DisplayName), e);
            }
        }
    }
}
