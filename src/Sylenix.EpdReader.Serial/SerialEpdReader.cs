/*
 * Connects the EpdReader base to a serial port through a pair of in-memory streams. The base is
 * handed the receive stream, and the DataReceived handler copies bytes from the port into it. A
 * background loop reads the transmit stream and writes what it gets to the port. A reader type,
 * either detected from USB IDs or given by the caller, picks the ReaderControlBase that opens the
 * port and carries out baud changes. TryInitialize must succeed before traffic flows, and Dispose
 * cancels the loop and closes the port.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.EpdReader.Serial.Internal;
using Sylenix.EpdReader.Serial.ReaderControl;
using Sylenix.IO.Ports;
using Sylenix.IO.Ports.ComPort;
using Sylenix.IO.Ports.ComPort.CombinedReader;
using Sylenix.IO.Ports.ComPort.Resources;
using Sylenix.IO.Ports.Interfaces;
using Sylenix.Reflection;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;
using QualaNor.Providers.IO;

namespace Sylenix.EpdReader.Serial;

/// <summary>
/// Channels reader operations to a serial port.
/// </summary>
public class SerialEpdReader : EpdReader, IComPortDevice
{
    /// <summary>
    /// Both constructors that build their own port open it at 9600, the only rate GenericReader
    /// allows.
    /// </summary>
    private const int INITIAL_BAUD = 9600;
    private readonly ChannelStreams channelStreams;
    private readonly InfraRedReaderType readerType;
    private readonly ReaderControlBase readerControl;
    private readonly ISerialPort serialPort;
    /// <summary>
    /// These are swapped into options.MaximumKeepAliveAttempts by the session methods below; the
    /// out-of-session value is also the one set in the constructor.
    /// </summary>
    private const uint IN_SESSION_KEEP_ALIVE_ATTEMPTS = 6;
    private const uint OUT_OF_SESSION_KEEP_ALIVE_ATTEMPTS = 2;
    /// <summary>
    /// Prefixes every log line with the port name, for example "COM3 | Initialized reader."
    /// </summary>
    protected override ILogger log => base.log.WithFormat(this.serialPort.PortName + " | {0}");

    /// <summary>
    /// Dispose runs its cancel-and-close block through this mutex's InvokeOnce.
    /// </summary>
    private readonly ActionMutex disposeMutex = new ActionMutex();
    /// <summary>
    /// Cancelled in Dispose. This ends the write loop and makes HasBytesToRead report false, so the
    /// receive handler stops looping.
    /// </summary>
    private readonly CancellationTokenSource cts;
    /// <summary>
    /// Flag holding 0 or 1, taken with Interlocked.Exchange so that only one DataReceived
    /// invocation reads the port at a time.
    /// </summary>
    private int isInReceiveHandler = 0;
    /// <summary>
    /// Both buffers are reused on every pass: readBuffer only inside the guarded handler,
    /// writeBuffer only by the single write loop.
    /// </summary>
    private readonly byte[] readBuffer;
    private readonly byte[] writeBuffer;
    public Port Port { get; }

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    public SerialEpdReader([NotNull] Port port, EpdReaderOptions options = null)
        : this(CreateSerialPort(port.Descriptor, INITIAL_BAUD), new ChannelStreams(), options, DetectReaderType(port))
    {
        // Assigned after the chained constructor has finished, so Port is still null while that
        // constructor runs.
        Port = port;
    }


    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    public SerialEpdReader(
        [NotNull] string portName,
        EpdReaderOptions options = null,
        InfraRedReaderType readerType = InfraRedReaderType.Generic)
        : this(CreateSerialPort(portName, INITIAL_BAUD), new ChannelStreams(), options, readerType)
    { }



    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    public SerialEpdReader(
        [NotNull] SerialPort port,
        EpdReaderOptions options = null,
        InfraRedReaderType readerType = InfraRedReaderType.Generic)
        : this(new SerialPortWrapper(port), new ChannelStreams(), options, readerType)
    { }

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    internal SerialEpdReader(
        [NotNull] ISerialPort port,
        ChannelStreams channelStreams,
        EpdReaderOptions options,
        InfraRedReaderType readerType)
        : base(channelStreams.ReceiveStream, options)
    {
        // A null port throws here; the Port and name constructors always supply one through
        // CreateSerialPort.
        this.serialPort = port ?? throw new ArgumentNullException(nameof(port));
        this.cts = new CancellationTokenSource();
        this.channelStreams = channelStreams;
        // Sizes come from the base's options field rather than from the argument, which may be
        // null.
        this.readBuffer = new byte[this.options.ReadBufferSize];
        this.writeBuffer = new byte[this.options.WriteBufferSize];
        var reader = GetReaderFromType(readerType);
        this.readerType = readerType;
        this.readerControl = reader;
        this.log.Debug(m => m("Using reader control {0} from reader type {1}", reader.GetType().Name, readerType));
        // Only a caller who left MaxBaudRate unset gets the control's limit, for example 9600 for
        // Generic or 115200 for BrimerelWhite. A null options argument also counts as unset,
        // because null != true.
        if (options?.MaxBaudRate.HasValue != true) { this.options.MaxBaudRate = this.readerControl.MaxBaudRate; }
        // These two settings overwrite whatever the caller supplied, so custom values for them do
        // not survive construction.
        this.options.MaximumPostEndSessionDelay = TimeSpan.FromMilliseconds(5000);
        this.options.MaximumKeepAliveAttempts = OUT_OF_SESSION_KEEP_ALIVE_ATTEMPTS;

    }

    /// <summary>
    /// Maps USB vendor and product IDs to a reader type, falling back to Generic. For example,
    /// vendor 0x067B with product 0x2303 gives ACT_IR22X, while 0x067B with any other product stays
    /// Generic because the chain ends in that branch. Two different ID pairs give BrimerelWhite.
    /// </summary>
    public static InfraRedReaderType DetectReaderType(Port port)
    {
        var ret = InfraRedReaderType.Generic;
        if (port.VendorId == 0x403 && port.ProductId == 0xDD90)
        {
            ret = InfraRedReaderType.BrimerelBlack;
        }
        else if (port.VendorId == 0xEBB && port.ProductId == 0x340)
        {
            ret = InfraRedReaderType.BrimerelWhite;
        }
        else if (port.VendorId == 0x067B)
        {
            if (port.ProductId == 0x2303 || port.ProductId == 0x23A3)
            {
                ret = InfraRedReaderType.ACT_IR22X;
            }
        }
        else if (port.VendorId == 0x2886 && port.ProductId == 0x802F)
        {
            ret = InfraRedReaderType.BrimerelWhite;
        }
        else if (port.VendorId == 0x2886 && port.ProductId == 0x8044)
        {
            ret = InfraRedReaderType.SylenixCombined;
        }
        return ret;
    }

    /// <summary>
    /// Finds the enum field by name and creates the type named in its ReaderControlTypeAttribute
    /// through its parameterless constructor. Members without the attribute (Generic,
    /// BrimerelBlack) get GenericReader, and so does a numeric value with no named member, since no
    /// field is found.
    /// </summary>
    private static ReaderControlBase GetReaderFromType(InfraRedReaderType readerType)
    {
        ReaderControlBase reader = null;
        var attribute = typeof(InfraRedReaderType).GetField(readerType.ToString())?.GetAttribute<ReaderControlTypeAttribute>();
        if (attribute?.ReaderType is not null)
        {
            reader = Activator.CreateInstance(attribute.ReaderType) as ReaderControlBase;
        }
        else
        {
            reader = new GenericReader();
        }

        return reader;
    }

    /// <summary>
    /// The old value is ignored; the control alone decides whether and how the port changes, so
    /// GenericReader throws for anything but 9600.
    /// </summary>
    protected override void OnBaudRateChanging(uint oldValue, uint newValue)
    {
        this.log.Debug(m => m("Setting baud rate to {0} on IR reader type {1}", newValue, readerType));
        this.readerControl.SetBaudRate(this.serialPort, newValue);
    }

    /// <summary>
    /// The base is disposed first. Then, inside the once-only block, the write loop is cancelled
    /// and the handler detached before the port is closed; port errors are only logged, so the
    /// streams are still released afterwards. The port name is captured up front for the final log
    /// line.
    /// </summary>
    public override void Dispose()
    {
        var portName = this.serialPort.PortName;
        this.log.Debug(m => m("Disposing SerialEpdReader on port {0}...", portName));
        base.Dispose();
        this.disposeMutex.InvokeOnce(() =>
        {
            this.cts.Cancel();
            this.cts.Dispose();
            try
            {
                this.serialPort.DataReceived -= this.SerialPort_DataReceived;
                this.serialPort.Close();
                this.serialPort.Dispose();
            }
            catch (Exception ex)
            {
                this.log.Error(m => m("An error occurred when disposing the serial port."), ex);
            }
        });
        // Runs on every Dispose call, outside the once-only block.
        this.channelStreams.Dispose();
        this.log.Debug(m => m("Disposed SerialEpdReader on port {0}.", portName));
    }


    /// <summary>
    /// Raises the keep-alive attempts from 2 to 6 for a session, leaving the other options
    /// untouched.
    /// </summary>
    public void UpdateEpdReaderOptionsForSession()
    {
        if (this.options != null)
        {
            this.options.MaximumKeepAliveAttempts = IN_SESSION_KEEP_ALIVE_ATTEMPTS;
        }
    }

    /// <summary>
    /// Puts the keep-alive attempts back to 2, the value set at construction.
    /// </summary>
    public void RestoreDefaultEpdReaderOptions()
    {
        if (this.options != null)
        {
            this.options.MaximumKeepAliveAttempts = OUT_OF_SESSION_KEEP_ALIVE_ATTEMPTS;
        }
    }


    /// <summary>
    /// Opens and configures the port through the reader control, applies the base's current
    /// BaudRate, and for combined readers confirms the device type. Only on success are the write
    /// loop started and the receive handler attached. Any exception, including an unsupported rate,
    /// is logged and becomes false. A failed attempt leaves the port as Initialize left it, so a
    /// retry on the same instance hits the open-port check.
    /// </summary>
    public async Task<bool> TryInitialize(CancellationToken token)
    {
        var result = false;
        this.log.Debug(m => m("Initializing reader..."));
        if (this.serialPort.IsOpen)
        {
            throw new InvalidOperationException($"Reader is already initialized on port {this.serialPort.PortName}.");
        }

        try
        {
            this.readerControl.Initialize(this.serialPort);
            // The controls never read the old value, so 0 is passed. For example, a BaudRate of
            // 115200 on ACT_IR22X sends three RTS pulses.
            this.OnBaudRateChanging(0, this.BaudRate);
            result = await this.CheckIfValidReader(result, token);
            if (result)
            {
                // StartWriteTask is async void, so this call returns at its first await and the
                // loop keeps running until cts is cancelled.
                this.StartWriteTask(this.channelStreams.TransmitStream, cts.Token);
                this.serialPort.DataReceived += this.SerialPort_DataReceived;
            }
        }
        catch (Exception ex)
        {
            this.log.Warn(m => m("An error occurred when initializing the reader: {0}", ex.Message));
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Only SylenixCombined is queried, and it passes only when the reported type is EpdReader; a
    /// null reply or any other reader type fails. Other types pass with no exchange with the
    /// device.
    /// </summary>
    private async Task<bool> CheckIfValidReader(bool result, CancellationToken token)
    {
        if (this.readerType == InfraRedReaderType.SylenixCombined)
        {
            // Port is only set by the Port constructor, so a SylenixCombined type given by port
            // name passes a null Port here.
            var readerInfo = await CombinedReader.GetReaderInfo(this.Port, this.serialPort, token);
            if (readerInfo?.ReaderType != CombinedReaderType.EpdReader)
            {
                this.log.Debug(m => m("Failed to initialize reader. {0}", readerInfo));
                result = false;
            }
            else
            {
                this.log.Debug(m => m("Initialized reader. {0}.", readerInfo));

                result = true;
            }
        }
        else
        {
            this.log.Debug(m => m("Initialized reader."));

            result = true;
        }

        return result;
    }

    /// <summary>
    /// Wraps a new SerialPort with a 50 ms read timeout and a 1000 ms write timeout; the port is
    /// not opened here.
    /// </summary>
    private static ISerialPort CreateSerialPort(string portName, int baudRate = INITIAL_BAUD)
    {
        var serialPort = new SerialPort(portName, baudRate)
        {
            ReadTimeout = 50,
            WriteTimeout = 1000,
        };
        
        var wrapper = new SerialPortWrapper(serialPort);
        return wrapper;
    }

    /// <summary>
    /// The inner loop writes each chunk as soon as it is read, so a 5-byte read sends exactly bytes
    /// 0 to 4 of writeBuffer. The outer loop starts a new pass after a read returns 0. Any
    /// exception, from reading or from writing to the port, is logged and ends the loop for good.
    /// </summary>
    private async void StartWriteTask(ChannelStream transmitStream, CancellationToken token)
    {
        try
        {
            this.log.Debug(m => m("Sending data loop"));
            while (!token.IsCancellationRequested)
            {
                for (int bytesRead =
                         await transmitStream.ReadAsync(this.writeBuffer, 0, this.writeBuffer.Length, token)
                             .ConfigureAwait(false);
                     bytesRead > 0;
                     bytesRead = await transmitStream
                         .ReadAsync(this.writeBuffer, 0, this.writeBuffer.Length, token).ConfigureAwait(false))
                {
                    this.log.Trace(m => m("Writing bytes to serial: {0}", this.writeBuffer.Take(bytesRead)));
                    this.serialPort.Write(writeBuffer, 0, bytesRead);
                }
            }
        }
        catch (Exception ex)
        {
            this.log.Error(m => m("An error occurred when writing to the port."), ex);
        }
    }



    /// <summary>
    /// A second event that arrives while one is reading returns at once. The running invocation
    /// rechecks BytesToRead after releasing the flag, so bytes that came in during its read are
    /// still picked up. An exception logs and returns without looping.
    /// </summary>
    private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
    {
        // Both ordinary character arrivals and EOF-character notifications trigger a read.
        if (e.EventType != SerialData.Chars && e.EventType != SerialData.Eof)
        {
            return;
        }
        var serial = (ISerialPort) sender;
        do
        {
            if (Interlocked.Exchange(ref isInReceiveHandler, 1) == 1)
            {
                this.log.Trace(m => m("DataReceived event handler is already active; skipping this invocation."));
                return;
            }
            try
            {
                this.ReadAvailableBytes(serial);
            }
            catch (Exception ex)
            {
                this.log.Error(m => m("An error occurred when handling the data received event."), ex);
                return;
            }
            finally
            {
                // Cleared before the loop condition is checked, so a new event can take over if
                // this invocation stops.
                Volatile.Write(ref isInReceiveHandler, 0);
            }
            
        } while (HasBytesToRead(serial));
    }

    /// <summary>
    /// Drains in chunks no larger than readBuffer. For example, 300 waiting bytes with a 256-byte
    /// buffer give reads of 256 and then 44, and each is enqueued with its count before the next
    /// read overwrites the buffer.
    /// </summary>
    private void ReadAvailableBytes([NotNull] ISerialPort serial)
    {

        while (true)
        {
            var bytesToRead = serial.BytesToRead;
            if (bytesToRead <= 0)
            {
                break;
            }
            
            var count = Math.Min(bytesToRead, this.readBuffer.Length);
            var bytesRead = serial.Read(this.readBuffer, 0, count);
            if (bytesRead <= 0)
            {
                break;
            }
            this.log.Trace(m=> m("We received data: {0}",this.readBuffer.Take(bytesRead))) ;
            this.channelStreams.ReceiveStream.Enqueue(this.readBuffer, bytesRead);
        }
    }
    /// <summary>
    /// Ends the handler's loop after Dispose cancels, on a closed port, or when BytesToRead throws;
    /// the error is logged and treated as nothing to read.
    /// </summary>
    private bool HasBytesToRead(ISerialPort serial)
    {
        try
        {
            return !cts.IsCancellationRequested && serial.IsOpen && (serial.BytesToRead > 0);
        }
        catch (Exception ex)
        {
            this.log.Error(m=> m("An error occurred when checking BytesToRead."), ex);
            return false;
        }
    }
}
