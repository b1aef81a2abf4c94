// Stand-in for NModbus: a Modbus master (function codes 01-04) with RTU, ASCII and TCP (MBAP) framing over an IStreamResource.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using NModbus.IO;

namespace NModbus.IO
{
    public interface IStreamResource : IDisposable
    {
        int InfiniteTimeout { get; }
        int ReadTimeout { get; set; }
        int WriteTimeout { get; set; }
        void DiscardInBuffer();
        int Read(byte[] buffer, int offset, int count);
        void Write(byte[] buffer, int offset, int count);
    }
}

namespace NModbus.Data
{
}

namespace NModbus.Logging
{
}

namespace NModbus
{
    public interface IModbusMaster : IDisposable
    {
        Task<bool[]> ReadCoilsAsync(byte slaveAddress, ushort startAddress, ushort numberOfPoints);
        Task<bool[]> ReadInputsAsync(byte slaveAddress, ushort startAddress, ushort numberOfPoints);
        Task<ushort[]> ReadHoldingRegistersAsync(byte slaveAddress, ushort startAddress, ushort numberOfPoints);
        Task<ushort[]> ReadInputRegistersAsync(byte slaveAddress, ushort startAddress, ushort numberOfPoints);
    }

    public class ModbusFactory
    {
        public IModbusMaster CreateRtuMaster(IStreamResource streamResource) => new ModbusMaster(streamResource, new RtuFraming());
        public IModbusMaster CreateAsciiMaster(IStreamResource streamResource) => new ModbusMaster(streamResource, new AsciiFraming());
        public IModbusMaster CreateIpMaster(IStreamResource streamResource) => new ModbusMaster(streamResource, new IpFraming());
    }

    internal abstract class Framing
    {
        /// <summary>Sends one request PDU and returns the response PDU (function code first).</summary>
        public abstract byte[] Exchange(IStreamResource resource, byte slaveAddress, byte[] pdu);

        protected static byte[] ReadExactly(IStreamResource resource, int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = resource.Read(buffer, read, count - read);
                if (n <= 0)
                    throw new IOException("The Modbus stream ended before the response was complete.");
                read += n;
            }
            return buffer;
        }

        /// <summary>Bytes of the response PDU after the function code: an exception code, or a byte count and that many bytes.</summary>
        protected static int RemainingPduLength(byte function, byte next) => (function & 0x80) != 0 ? 0 : next;
    }

    internal sealed class RtuFraming : Framing
    {
        public override byte[] Exchange(IStreamResource resource, byte slaveAddress, byte[] pdu)
        {
            var frame = new[] { slaveAddress }.Concat(pdu).ToArray();
            var crc = Crc16(frame, frame.Length);
            frame = frame.Concat(new[] { (byte)(crc & 0xFF), (byte)(crc >> 8) }).ToArray();
            resource.DiscardInBuffer();
            resource.Write(frame, 0, frame.Length);

            var head = ReadExactly(resource, 3);
            var rest = ReadExactly(resource, RemainingPduLength(head[1], head[2]) + 2);
            var response = head.Concat(rest).ToArray();
            var received = response[^2] | response[^1] << 8;
            if (received != Crc16(response, response.Length - 2))
                throw new IOException("The Modbus RTU response failed its CRC check.");
            if (response[0] != slaveAddress)
                throw new IOException($"The Modbus RTU response came from slave {response[0]}, not {slaveAddress}.");
            return response.Skip(1).Take(response.Length - 3).ToArray();
        }

        internal static ushort Crc16(byte[] data, int length)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }
    }

    internal sealed class AsciiFraming : Framing
    {
        public override byte[] Exchange(IStreamResource resource, byte slaveAddress, byte[] pdu)
        {
            var message = new[] { slaveAddress }.Concat(pdu).ToArray();
            var text = ":" + Convert.ToHexString(message.Concat(new[] { Lrc(message, message.Length) }).ToArray()) + "\r\n";
            var frame = Encoding.ASCII.GetBytes(text);
            resource.DiscardInBuffer();
            resource.Write(frame, 0, frame.Length);

            var line = new StringBuilder();
            while (ReadExactly(resource, 1)[0] != ':')
            {
            }
            while (!line.ToString().EndsWith("\r\n", StringComparison.Ordinal))
                line.Append((char)ReadExactly(resource, 1)[0]);
            byte[] response;
            try
            {
                response = Convert.FromHexString(line.ToString(0, line.Length - 2));
            }
            catch (FormatException e)
            {
                throw new IOException("The Modbus ASCII response is not hexadecimal.", e);
            }
            if (response.Length < 3 || response[^1] != Lrc(response, response.Length - 1))
                throw new IOException("The Modbus ASCII response failed its LRC check.");
            if (response[0] != slaveAddress)
                throw new IOException($"The Modbus ASCII response came from slave {response[0]}, not {slaveAddress}.");
            return response.Skip(1).Take(response.Length - 2).ToArray();
        }

        internal static byte Lrc(byte[] data, int length)
        {
            byte sum = 0;
            for (int i = 0; i < length; i++)
                sum += data[i];
            return (byte)-sum;
        }
    }

    internal sealed class IpFraming : Framing
    {
        private ushort transactionId;

        public override byte[] Exchange(IStreamResource resource, byte slaveAddress, byte[] pdu)
        {
            var id = ++transactionId;
            var length = pdu.Length + 1;
            var frame = new[] { (byte)(id >> 8), (byte)id, (byte)0, (byte)0, (byte)(length >> 8), (byte)length, slaveAddress }.Concat(pdu).ToArray();
            resource.Write(frame, 0, frame.Length);

            var header = ReadExactly(resource, 7);
            var responseLength = header[4] << 8 | header[5];
            if (responseLength < 2)
                throw new IOException("The Modbus TCP response header gives no PDU.");
            var response = ReadExactly(resource, responseLength - 1);
            if ((header[0] << 8 | header[1]) != id)
                throw new IOException("The Modbus TCP response does not answer the request's transaction.");
            return response;
        }
    }

    internal sealed class ModbusMaster : IModbusMaster
    {
        private readonly IStreamResource resource;
        private readonly Framing framing;
        private readonly object gate = new object();

        public ModbusMaster(IStreamResource resource, Framing framing)
        {
            this.resource = resource ?? throw new ArgumentNullException(nameof(resource));
            this.framing = framing;
        }

        /// <summary>
        /// The number of points is not checked here, so zero or too large a count is sent as it
        /// stands; NModbus rejects such counts with an ArgumentException before it sends anything.
        /// </summary>
        public Task<bool[]> ReadCoilsAsync(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
            => Task.Run(() => ReadBits(1, slaveAddress, startAddress, numberOfPoints));

        public Task<bool[]> ReadInputsAsync(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
            => Task.Run(() => ReadBits(2, slaveAddress, startAddress, numberOfPoints));

        public Task<ushort[]> ReadHoldingRegistersAsync(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
            => Task.Run(() => ReadRegisters(3, slaveAddress, startAddress, numberOfPoints));

        public Task<ushort[]> ReadInputRegistersAsync(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
            => Task.Run(() => ReadRegisters(4, slaveAddress, startAddress, numberOfPoints));

        private bool[] ReadBits(byte function, byte slaveAddress, ushort startAddress, ushort numberOfPoints)
        {
            var data = Request(function, slaveAddress, startAddress, numberOfPoints, (numberOfPoints + 7) / 8);
            return Enumerable.Range(0, numberOfPoints).Select(i => (data[i / 8] >> (i % 8) & 1) == 1).ToArray();
        }

        private ushort[] ReadRegisters(byte function, byte slaveAddress, ushort startAddress, ushort numberOfPoints)
        {
            var data = Request(function, slaveAddress, startAddress, numberOfPoints, numberOfPoints * 2);
            return Enumerable.Range(0, numberOfPoints).Select(i => (ushort)(data[2 * i] << 8 | data[2 * i + 1])).ToArray();
        }

        /// <summary>Returns the data bytes of the response after checking its function code and byte count.</summary>
        private byte[] Request(byte function, byte slaveAddress, ushort startAddress, ushort numberOfPoints, int expectedByteCount)
        {
            var pdu = new[] { function, (byte)(startAddress >> 8), (byte)startAddress, (byte)(numberOfPoints >> 8), (byte)numberOfPoints };
            byte[] response;
            // Each request is sent once, and a timeout, a short read or a failed check goes
            // straight to the caller; NModbus retries the request, three times by default.
            lock (gate)
                response = framing.Exchange(resource, slaveAddress, pdu);

            // An exception response becomes an IOException in this stub, while NModbus throws a
            // SlaveException that carries the slave's exception code.
            if (response.Length >= 2 && response[0] == (function | 0x80))
                throw new IOException($"The Modbus slave {slaveAddress} answered function {function} with exception code {response[1]}.");
            if (response.Length < 2 || response[0] != function)
                throw new IOException($"The Modbus slave {slaveAddress} answered function {function} with function {(response.Length > 0 ? response[0] : -1)}.");
            if (response[1] != expectedByteCount || response.Length != 2 + expectedByteCount)
                throw new IOException($"The Modbus slave {slaveAddress} sent {response.Length - 2} data bytes, not {expectedByteCount}.");
            return response.Skip(2).ToArray();
        }

        public void Dispose() => resource.Dispose();
    }
}
