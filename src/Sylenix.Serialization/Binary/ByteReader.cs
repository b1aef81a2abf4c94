/*
 * Reads primitive values in sequence from a byte array, moving a cursor forward by each value's
 * width. Multi-byte numbers are decoded with BitConverter, so they follow the host's byte order.
 * Read(Type, out object) dispatches on a type to the matching method for BinarySerializer.
 */
using System;
using System.Text;
using Sylenix.CS.Universal.Converters;

namespace Sylenix.Serialization.Binary
{
    public class ByteReader : IDisposable
    {
        /// <summary>
        /// After Dispose this is null, so Length and every read fail.
        /// </summary>
        byte[] bytes = null;
        public int Length { get { return bytes.Length; } }
        public int Position { get; private set; }
        /// <summary>
        /// Returns the position before the move, which is the offset the caller reads from. The
        /// cursor has already moved even if the read that uses it then throws.
        /// </summary>
        int advance(int count) { var prev = this.Position; this.Position += count; return prev; }

        public ByteReader(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public void Dispose()
        {
            bytes = null;
        }

        public byte ReadByte()
        {
            // There is no bounds check here: indexing past the end throws
            // IndexOutOfRangeException.
            return bytes[advance(1)];
        }

        public bool ReadBoolean()
        {
            return ReadByte() != 0;
        }

        public char ReadChar()
        {
            // Takes a single byte and widens it to a char, so only code points 0 to 255 can
            // result.
            var b = ReadByte();
            return (char)b;
        }

        public short ReadInt16()
        {
            return BitConverter.ToInt16(this.bytes, advance(2));
        }

        public ushort ReadUInt16()
        {
            return BitConverter.ToUInt16(this.bytes, advance(2));
        }

        public int ReadInt32()
        {
            return BitConverter.ToInt32(this.bytes, advance(4));
        }

        public uint ReadUInt32()
        {
            return BitConverter.ToUInt32(this.bytes, advance(4));
        }

        public long ReadInt64()
        {
            return BitConverter.ToInt64(this.bytes, advance(8));
        }

        public ulong ReadUInt64()
        {
            return BitConverter.ToUInt64(this.bytes, advance(8));
        }

        public float ReadSingle()
        {
            return BitConverter.ToSingle(this.bytes, advance(4));
        }

        public void ReadBytes(byte[] addressBytes, int offset, int length)
        {
            // The destination must have room for offset plus length bytes.
            for (int i = 0; i < length; i++)
            {
                addressBytes[i + offset] = ReadByte();
            }
        }

        public double ReadDouble()
        {
            return BitConverter.ToDouble(this.bytes, advance(8));
        }

        /// <summary>
        /// Only used in sampling the string data type
        /// </summary>
        /// <returns></returns>
        public byte PeekByte()
        {
            // Returns the byte at the cursor without moving it; at the end of the data this
            // throws.
            return this.bytes[this.Position];
        }

        public bool Read(Type propertyType, out object result)
        {
            var read = true;
            if (propertyType == typeof(byte))
            {
                result = this.ReadByte();
            }
            else if (propertyType == typeof(bool))
            {
                result = this.ReadBoolean();
            }
            else if (propertyType == typeof(char))
            {
                result = this.ReadChar();
            }
            else if (propertyType == typeof(double))
            {
                result = this.ReadDouble();
            }
            else if (propertyType == typeof(short))
            {
                result = this.ReadInt16();
            }
            else if (propertyType == typeof(int))
            {
                result = this.ReadInt32();
            }
            else if (propertyType == typeof(long))
            {
                result = this.ReadInt64();
            }
            else if (propertyType == typeof(float))
            {
                result = this.ReadSingle();
            }
            else if (propertyType == typeof(ushort))
            {
                result = this.ReadUInt16();
            }
            else if (propertyType == typeof(uint))
            {
                result = this.ReadUInt32();
            }
            else if (propertyType == typeof(ulong))
            {
                result = this.ReadUInt64();
            }
            else if (propertyType == typeof(string))
            {
                var builder = new StringBuilder();
                // Strings are zero-terminated: bytes are taken until a zero byte, which is
                // consumed but not included. Example: bytes 41 42 00 yield "AB" and advance the
                // cursor by three. With no zero byte before the end, PeekByte throws.
                while (this.PeekByte() != 0)
                {
                    builder.Append(this.ReadChar());
                }
                this.ReadByte();
                result = builder.ToString();
            }
            else
            {
                // A type not handled above produces null and consumes no bytes, yet the method
                // still returns true.
                result = null;
            }

            return read;
        }
    }
}
