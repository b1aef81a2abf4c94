// Stand-in for System.Data.HashFunction.CRC: a parameterised (Rocksoft model) CRC with the configurations the device protocols name.
using System.Data.HashFunction.Core.Utilities;
using System.IO;
using System.Threading;

namespace System.Data.HashFunction.CRC
{
    public interface ICRCConfig
    {
        int HashSizeInBits { get; }
        ulong Polynomial { get; }
        ulong InitialValue { get; }
        bool ReflectIn { get; }
        bool ReflectOut { get; }
        ulong XOrOut { get; }
    }

    public class CRCConfig : ICRCConfig
    {
        public int HashSizeInBits { get; set; }
        public ulong Polynomial { get; set; }
        public ulong InitialValue { get; set; }
        public bool ReflectIn { get; set; }
        public bool ReflectOut { get; set; }
        public ulong XOrOut { get; set; }

        private static CRCConfig Of(int bits, ulong poly, ulong init, bool reflect, ulong xorOut) =>
            new CRCConfig { HashSizeInBits = bits, Polynomial = poly, InitialValue = init, ReflectIn = reflect, ReflectOut = reflect, XOrOut = xorOut };

        public static ICRCConfig CRC8 => Of(8, 0x07, 0x00, false, 0x00);
        public static ICRCConfig CRC8_MAXIM => Of(8, 0x31, 0x00, true, 0x00);
        public static ICRCConfig CRC32_MPEG2 => Of(32, 0x04C11DB7, 0xFFFFFFFF, false, 0x00);
        public static ICRCConfig MODBUS => Of(16, 0x8005, 0xFFFF, true, 0x0000);
        public static ICRCConfig X25 => Of(16, 0x1021, 0xFFFF, true, 0xFFFF);
    }

    public interface ICRC : IHashFunction
    {
        ICRCConfig Config { get; }
    }

    public interface ICRCFactory
    {
        ICRC Create(ICRCConfig config);
    }

    public sealed class CRCFactory : ICRCFactory
    {
        public static ICRCFactory Instance { get; } = new CRCFactory();

        public ICRC Create(ICRCConfig config) => new CRC(config ?? throw new ArgumentNullException(nameof(config)));
    }

    internal sealed class CRC : ICRC
    {
        /// <summary>
        /// Nothing checks the configuration here, whereas the library's CRC rejects a
        /// HashSizeInBits outside 1 to 64 with ArgumentOutOfRangeException.
        /// </summary>
        public CRC(ICRCConfig config) => Config = config;

        public ICRCConfig Config { get; }

        public int HashSizeInBits => Config.HashSizeInBits;

        public IHashValue ComputeHash(byte[] data) => ComputeHash(data, CancellationToken.None);

        public IHashValue ComputeHash(byte[] data, CancellationToken cancellationToken)
        {
            var width = Config.HashSizeInBits;
            var mask = width == 64 ? ulong.MaxValue : (1UL << width) - 1;
            var topBit = 1UL << (width - 1);
            var crc = Config.InitialValue & mask;

            // A null array fails here with NullReferenceException, whereas the library's
            // ComputeHash throws ArgumentNullException.
            foreach (var b in data)
            {
                cancellationToken.ThrowIfCancellationRequested();
                ulong value = Config.ReflectIn ? Reflect(b, 8) : b;
                crc ^= value << (width - 8 < 0 ? 0 : width - 8);
                for (var i = 0; i < 8; i++)
                {
                    crc = (crc & topBit) != 0 ? (crc << 1) ^ Config.Polynomial : crc << 1;
                }
                crc &= mask;
            }

            if (Config.ReflectOut)
            {
                crc = Reflect(crc, width);
            }
            crc = (crc ^ Config.XOrOut) & mask;

            var hash = new byte[(width + 7) / 8];
            for (var i = 0; i < hash.Length; i++)
            {
                hash[i] = (byte)(crc >> (8 * i));
            }
            return new HashValue(hash, width);
        }

        public IHashValue ComputeHash(Stream data) => ComputeHash(data, CancellationToken.None);

        public IHashValue ComputeHash(Stream data, CancellationToken cancellationToken)
        {
            using var buffer = new MemoryStream();
            data.CopyTo(buffer);
            return ComputeHash(buffer.ToArray(), cancellationToken);
        }

        private static ulong Reflect(ulong value, int bits)
        {
            ulong result = 0;
            for (var i = 0; i < bits; i++)
            {
                if ((value & (1UL << i)) != 0)
                {
                    result |= 1UL << (bits - 1 - i);
                }
            }
            return result;
        }
    }
}
