using System;

namespace Sylenix.Serialization.Binary.HashFunctions
{
    /// <summary>
    /// A CRC16 implementation.  The polynomial, initialValue, reflectIn, reflectOut, and xorOut values can be specified in any variation of CRC16 algorithms
    /// </summary>
    public class Crc16
    {
        private readonly UInt16 polynomial; // The generator polynomial
        private readonly UInt16 initialValue; // Sometimes called the init value, typically for CRC16 is 0x0000 or 0xFFFF
        private readonly bool reflectIn; // Reflect the input bytes
        private readonly bool reflectOut; // Reflect output after finishing
        private readonly UInt16 xorOut; // The final CRC value is XOR'ed with this value

        /// <summary>
        /// Preset with polynomial 0x1021, initial value 0xFFFF, reflected input and output, and
        /// final XOR 0xFFFF.
        /// </summary>
        public static Crc16 X25()
        {
            return new Crc16(0x1021, 0xFFFF, true, true, 0xFFFF);
        }

        /// <summary>
        /// Holds one precomputed 16-bit remainder per possible byte value, filled once by the
        /// constructor.
        /// </summary>
        private UInt16[] crcTable = new UInt16[256];

        /// <summary>
        /// Construct a new CRC16 Based Hash algorithm
        /// </summary>
        /// <param name="polynomial">The polynomial specified by the CRC16 algorithm</param>
        /// <param name="initialValue">The initial value specified by the algorithm.  Sometimes called an init value</param>
        /// <param name="reflectIn">Whether the input bytes are reflected</param>
        /// <param name="reflectOut">Whether the output is reflected</param>
        /// <param name="xorOut">The value to XOR against the final result</param>
        public Crc16(UInt16 polynomial, UInt16 initialValue = 0, bool reflectIn = false, bool reflectOut = false, UInt16 xorOut = 0)
        {
            this.polynomial = polynomial;
            this.initialValue = initialValue;
            this.reflectIn = reflectIn;
            this.reflectOut = reflectOut;
            this.xorOut = xorOut;

            // The table depends on polynomial and reflectIn, so it must be built after those
            // fields are set.
            UpdateDataDivisionTable();
        }

        /// <summary>
        /// Update the Data division table for performance reasons as specified by algorithm
        /// </summary>
        private void UpdateDataDivisionTable()
        {
            int lenBits = 8;
            int crcLen = 16;
            // Selects the top bit, 0x8000, which decides whether the polynomial is XORed in on
            // each shift.
            ulong mask = (ulong)1 << crcLen - 1;
            for (UInt16 p = 0; p < crcTable.Length; ++p)
            {
                UInt16 num = p;
                if (lenBits > 1 && reflectIn)
                    num = ReflectBits(num, lenBits);
                // Moves the 8-bit value into the high byte so that eight shifts process exactly
                // that byte.
                num <<= crcLen - lenBits;
                for (int index = 0; index < lenBits; ++index)
                {
                    if ((num & mask) > 0UL)
                        num = (UInt16)((uint)num << 1 ^ polynomial);
                    else
                        num <<= 1;
                }
                // For reflected variants the table entry is stored bit-reversed, matching the
                // right-shifting loop in ComputeChecksum.
                if (reflectIn)
                    num = ReflectBits(num, crcLen);
                // Keeps only the low 16 bits; ulong.MaxValue >> 48 gives 0xFFFF.
                num &= (UInt16)(ulong.MaxValue >> 64 - crcLen);
                crcTable[p] = num;
            }

        }

        private static UInt16 ReflectBits(UInt16 value, int bitLength)
        {
            UInt16 Out = 0;
            // Reverses the low bitLength bits; for example 0x01 with length 8 becomes 0x80, and
            // higher bits are dropped.
            for (int k = 0; k < bitLength; k++)
            {
                Out <<= 1;
                Out |= (UInt16)(value & 1);
                value >>= 1;
            }
            return Out;
        }



        /// <summary>
        /// Compute the checksum of a byte array
        /// </summary>
        /// <param name="bytes">The byte array</param>
        /// <param name="offset">The starting offset</param>
        /// <param name="count">How many bytes to include in the checksum computation</param>
        /// <returns>The 16-bit checksum</returns>
        public UInt16 ComputeChecksum(byte[] bytes, int offset, int count)
        {
            UInt16 crcValue = initialValue;
            int w = 16;
            int shift = w - 8;

            // The reflected loop works on a bit-reversed register, so the initial value is
            // reversed to match.
            if (reflectIn)
                crcValue = ReflectBits(crcValue, 16);

            // A count of zero returns the initial value after reflection and the final XOR. The
            // bytes offset through offset + count - 1 must lie in the array.
            for (int i = 0; i < count; ++i)
            {
                if (reflectIn)
                {
                    crcValue = (UInt16)((uint)crcValue >> 8 ^ crcTable[(byte)crcValue ^ bytes[i + offset]]);
                }
                else
                {
                    crcValue = (UInt16)((uint)crcValue << 8 ^ crcTable[((byte)(crcValue >> shift)) ^ bytes[i + offset]]);
                }
            }

            // The register is already reversed when input is reflected, so it is reversed again
            // only when exactly one of the two flags is set.
            if ((reflectIn ^ reflectOut) == true)
                crcValue = ReflectBits(crcValue, w);

            crcValue ^= xorOut;

            return crcValue;
        }


    }
}
