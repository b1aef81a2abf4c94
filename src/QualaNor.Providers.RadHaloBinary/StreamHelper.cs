/*
 * Reads fixed-size big-endian fields from a stream. Each reader fills a fresh buffer through
 * ReadFull, which keeps calling ReadAsync until the count is reached, then assembles the value
 * with shifts or a byte reversal. Coordinates and time stamps are scaled from raw integers.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace QualaNor.Providers.RadHaloBinary
{
    /// <summary>
    /// Big-endian readers for the packet fields. Each reader reads its whole field or throws
    /// EndOfStreamException.
    /// </summary>
    internal class StreamHelper
    {
        /// <summary>
        /// Treats the 64-bit value as seconds: multiplying by 10,000,000 gives 100-nanosecond
        /// ticks, and the added constant is the Unix epoch's file time. So 0 yields the Unix epoch
        /// in UTC and 60 yields one minute later.
        /// </summary>
        public static async Task<DateTime> ReadDateTime(Stream stream)
        {
            // 100-nanoseconds since 01/01/1601:00:00:00.000000
            return DateTime.FromFileTimeUtc(((long)(await ReadUInt64(stream)) * 10000000) + 116444736000000000);
        }

        public static async Task<float> ReadFloat(Stream stream)
        {
            var data = new byte[4];
            await ReadFull(stream, data, 4).ConfigureAwait(false);
            // BitConverter uses host byte order, so reversing turns the big-endian bytes into the
            // order a little-endian host expects.
            Array.Reverse(data);
            return BitConverter.ToSingle(data, 0);
        }

        public static async Task<uint> ReadUInt32(Stream stream)
        {
            var data = new byte[4];
            await ReadFull(stream, data, 4).ConfigureAwait(false);
            return (uint)data[0] << 24 | (uint)data[1] << 16 | (uint)data[2] << 8 | data[3];
        }

        public static async Task<float> ReadLatitude(Stream stream)
        {
            var data = new byte[3];
            await ReadFull(stream, data, 3).ConfigureAwait(false);
            // Three bytes give 0 to 16,777,215; the top value, (256 << 16) - 1, marks a missing
            // location.
            uint value = (uint)(data[0] << 16 | data[1] << 8 | data[2]);

            // Indicates that location is not available
            if (value == ((256 << 16) - 1))
            {
                return Single.NaN;
            }

            // Maps the 24-bit value onto roughly -90 to +90: 0 gives -90, and 8,388,608 gives
            // 83.88608 × 1.07288 − 90 ≈ 0.
            return (float)(value / 100000.0 * 1.07288 - 90.0);
        }

        public static async Task<float> ReadLongitude(Stream stream)
        {
            var data = new byte[3];
            await ReadFull(stream, data, 3).ConfigureAwait(false);
            uint value = (uint)(data[0] << 16 | data[1] << 8 | data[2]);

            // Indicates that location is not available
            if (value == ((256 << 16) - 1))
            {
                return Single.NaN;
            }

            // Same mapping with twice the span: 0 gives -180, and 8,388,608 gives about 0.
            return (float)(value / 100000.0 * 2.14577 - 180.0);
        }

        public static async Task<ushort> ReadUInt16(Stream stream)
        {
            var data = new byte[2];
            await ReadFull(stream, data, 2).ConfigureAwait(false);
            return (ushort)(data[0] << 8 | data[1]);
        }

        public static async Task<short> ReadInt16(Stream stream)
        {
            var data = new byte[2];
            await ReadFull(stream, data, 2).ConfigureAwait(false);
            // The cast reads bit 15 as the sign, so bytes FF FE give -2.
            return (short)(data[0] << 8 | data[1]);
        }

        public static async Task<ulong> ReadUInt64(Stream stream)
        {
            var data = new byte[8];
            await ReadFull(stream, data, 8).ConfigureAwait(false);
            return (ulong)data[0] << 56 | (ulong)data[1] << 48 | (ulong)data[2] << 40 | (ulong)data[3] << 32 | (ulong)data[4] << 24 | (ulong)data[5] << 16 | (ulong)data[6] << 8 | data[7];
        }

        public static async Task<string> ReadString(Stream stream)
        {
            var length = new byte[1];
            await ReadFull(stream, length, 1).ConfigureAwait(false);
            // The one-byte length prefix limits strings to 255 UTF-8 bytes.
            var data = new byte[length[0]];
            await ReadFull(stream, data, length[0]).ConfigureAwait(false);
            return Encoding.UTF8.GetString(data);
        }

        public static async Task<byte> ReadByte(Stream stream)
        {
            var data = new byte[1];
            await ReadFull(stream, data, 1).ConfigureAwait(false);
            return data[0];
        }

        private static async Task ReadFull(Stream stream, byte[] buffer, int count)
        {
            int offset = 0;
            while (offset < count)
            {
                // No cancellation token is passed, so these reads cannot be cancelled through
                // Deserialize's token.
                int read = await stream.ReadAsync(buffer, offset, count - offset).ConfigureAwait(false);
                if (read == 0)
                {
                    throw new EndOfStreamException();
                }
                offset += read;
            }
        }
    }
}
