/*
 * Checks three parts of the serial layer. Ports are classified by confidence per device type, a
 * combined reader is queried for its info over a scripted port, and a serial endpoint monitor
 * reacts when its first read step fails. The monitor test opens a real pseudo-terminal through
 * libc, so the monitor has an actual device to open. It passes a scope factory that counts calls
 * and then throws.
 */
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.DbModels.Endpoints;
using QualaNor.Core.Endpoints;
using Sylenix.IO.Ports.ComPort;
using Sylenix.IO.Ports.ComPort.CombinedReader;
using Sylenix.IO.Ports.ComPort.Extensions;
using Sylenix.IO.Ports.Interfaces;
using Xunit;
using CombinedReaderClass = Sylenix.IO.Ports.ComPort.CombinedReader.CombinedReader;

namespace Backend.Tests.Devices;

public class PortTests
{
    [Fact]
    public void A_combined_reader_is_a_certain_primary_reader_and_a_likely_telemetry_port()
    {
        var port = new Port { Name = "Combined", Descriptor = "COM7", VendorId = 0x2886, ProductId = 0x8044 };

        // Both expected values are the ones GetConfidence returns for this name, descriptor and
        // USB id pair.
        Assert.Equal(1, port.GetConfidence(DeviceType.Primary));
        Assert.Equal(0.94, port.GetConfidence(DeviceType.Telemetry));
    }

    [Fact]
    public async Task A_combined_reader_answers_V_with_its_reader_info()
    {
        // The scripted answer names reader type IRDA, which must map to EpdReader, and version
        // text that must parse to 1.2.3.
        var serialPort = new AnsweringPort("{\"Type\":\"DEVICE_INFO\",\"Data\":{\"ReaderType\":\"IRDA\",\"Version\":\"1.2.3\"}}\n");

        var info = await CombinedReaderClass.GetReaderInfo(new Port { Descriptor = "COM7" }, serialPort, CancellationToken.None);

        Assert.Equal(CombinedReaderType.EpdReader, info.ReaderType);
        Assert.Equal(new Version(1, 2, 3), info.Version);
        // Written keeps only the last write, so this shows the query is a single "V".
        Assert.Equal("V", serialPort.Written);
    }

    /// <summary>
    /// These imports bind to libc, so this test needs a platform that has it.
    /// </summary>
    [DllImport("libc")] private static extern int posix_openpt(int flags);
    [DllImport("libc")] private static extern int grantpt(int fd);
    [DllImport("libc")] private static extern int unlockpt(int fd);
    [DllImport("libc")] private static extern IntPtr ptsname(int fd);
    [DllImport("libc")] private static extern int close(int fd);

    [Fact]
    public async Task A_serial_endpoint_whose_reading_fails_is_faulted_and_waits_before_opening_its_port_again()
    {
        // A pseudo-terminal stands in for the COM port.
        var terminal = posix_openpt(0x102); // O_RDWR | O_NOCTTY
        // Under POSIX, the slave side named by ptsname can only be opened once grantpt and
        // unlockpt have run on the master.
        grantpt(terminal);
        unlockpt(terminal);
        var scopes = new FailingScopes();
        var endpoint = new SerialEndpoint { Name = "Reader", ComPort = Marshal.PtrToStringAnsi(ptsname(terminal)) };

        using (var monitor = new SerialEndpointMonitor(scopes, endpoint))
        {
            // StartAsync is not awaited. Until polls for up to five seconds for the Faulted state.
            monitor.StartAsync();
            await Backend.Tests.Client.ClientOnBackEnd.Until(() => endpoint.State == EndpointState.Faulted, seconds: 5);

            Assert.Equal(EndpointState.Faulted, endpoint.State);
            // Exactly one scope within that window shows the monitor did not try again straight
            // away after the failure.
            Assert.Equal(1, scopes.Created);
        }
        close(terminal);
    }

    /// <summary>
    /// Fails every read at its first step.
    /// </summary>
    private sealed class FailingScopes : IServiceScopeFactory
    {
        /// <summary>
        /// This is a field rather than a property so that Interlocked can take it by ref, since the
        /// monitor may call from another thread.
        /// </summary>
        public int Created;
        public IServiceScope CreateScope()
        {
            Interlocked.Increment(ref Created);
            // The call is counted before the throw, so failed attempts show up in Created.
            throw new InvalidOperationException("No services.");
        }
    }

    /// <summary>
    /// Answers whatever is written with one line.
    /// </summary>
    private sealed class AnsweringPort(string answer) : ISerialPort
    {
        /// <summary>
        /// Holds the unread answer. BytesToRead reports data only after a Write.
        /// </summary>
        private string pending = "";

        public string Written { get; private set; }
        public string PortName => "COM7";
        public int BaudRate { get; set; }
        public bool IsOpen { get; private set; }
        public bool DtrEnable { get; set; }
        public bool RtsEnable { get; set; }
        public string NewLine { get; set; } = "\n";
        public int ReadTimeout { get; set; }
        public int BytesToRead => pending.Length;
        public event SerialDataReceivedEventHandler DataReceived;
        public void Open() => IsOpen = true;
        public void Close() => IsOpen = false;
        public void Dispose() { }
        /// <summary>
        /// Any call to Read fails the test, so the reader must read the answer through ReadLine.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        /// <summary>
        /// Returns the whole answer without its newline and empties it, so a second call returns
        /// "".
        /// </summary>
        public string ReadLine() { var line = pending.TrimEnd('\n'); pending = ""; return line; }
        public void DiscardInBuffer() => pending = "";
        public void DiscardOutBuffer() { }

        public void Write(byte[] buffer, int offset, int count)
        {
            Written = Encoding.ASCII.GetString(buffer, offset, count);
            pending = answer;
            // Handlers get null event args, so they must not read them.
            DataReceived?.Invoke(this, null);
        }
    }
}
