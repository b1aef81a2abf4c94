/*
 * Builds binary output either in a growable list of bytes or in a fixed array supplied by the
 * caller, tracking a write position that SetPosition can move. BinarySerializer uses this to write
 * a placeholder, seek back and overwrite it. Write(object) picks a width from the value's runtime
 * type and returns 0 for anything it cannot encode, which callers take as a cue to recurse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Sylenix.Serialization.Binary
{
    public class ByteWriter : IDisposable
    {
        /// <summary>
        /// The constructor sets exactly one of array and memory, and every member that touches
        /// storage branches on whether array is null.
        /// </summary>
        List<byte> array;
        byte[] memory;
        public int Position { get; private set; }

        public int Length
        {
            get
            {
                // This is the size of the buffer, not the position; after seeking back it can
                // exceed Position.
                if (array == null)
                {
                    return memory.Length;
                }

                return array.Count;
            }
        }

        public ByteWriter()
        {
            this.array = new List<byte>();
        }

        /// <summary>
        /// In this mode the buffer never grows, and writes past its end throw.
        /// </summary>
        public ByteWriter(byte[] memory)
        {
            this.memory = memory;
        }

        public void Dispose()
        {

        }

        public byte[] ToArray()
        {
            // Fixed mode hands back the same array it was given, while list mode returns a fresh
            // copy.
            if (array == null)
            {
                return this.memory;
            }

            return this.array.ToArray();
        }

        /// <summary>
        /// Returns the position before moving, which is the index the byte is stored at.
        /// </summary>
        int advance(int length = 1) { var prev = this.Position; this.Position += length; return prev; }

        public void SetPosition(int position)
        {
            // There is no range check; a position beyond the end is allowed, and the next
            // list-mode write fills the gap.
            this.Position = position;
        }

        public int WriteByte(byte value)
        {
            if (array != null)
            {
                var positionBak = advance(1);

                // Pads with zero bytes up to the target index, while an existing index is
                // overwritten in place. Example: with 2 bytes held and Position 5, indexes 2 to 5
                // are added and index 5 then receives the value.
                while (positionBak >= this.array.Count)
                {
                    this.array.Add(byte.MinValue);
                }

                this.array[positionBak] = value;
            }
            else
            {
                this.memory[advance(1)] = value;
            }
            return 1;
        }

        public int WriteBytes(byte[] bytes)
        {
            int length = bytes.Length;
            foreach (var item in bytes)
            {
                WriteByte(item);
            }

            return length;
        }

        public int WriteBoolean(bool value)
        {
            // BitConverter gives a single byte, 1 for true and 0 for false.
            return WriteBytes(BitConverter.GetBytes(value));
        }

        public int WriteChar(char value)
        {
            // BitConverter encodes a char as its two UTF-16 bytes in host order.
            return WriteBytes(BitConverter.GetBytes(value));
        }

        public int WriteInt16(short value)
        {
            return WriteBytes(BitConverter.GetBytes(value));
        }

        public int WriteUInt16(ushort value)
        {
            return WriteBytes(BitConverter.GetBytes(value));
        }

        public int WriteInt32(int value)
        {
            return WriteBytes(BitConverter.GetBytes(value));
        }

        public int WriteUInt32(uint value)
        {
            return WriteBytes(BitConverter.GetBytes(value));
        }

        public int WriteInt64(long value)
        {
            return WriteBytes(BitConverter.GetBytes(value));
        }

        public int WriteUInt64(ulong value)
        {
            return WriteBytes(BitConverter.GetBytes(value));
        }
        public int WriteSingle(float value)
        {
            return WriteBytes(BitConverter.GetBytes(value));
        }

        public int WriteDouble(double value)
        {
            return WriteBytes(BitConverter.GetBytes(value));
        }

        public int Write(object value)
        {
            var bytesWritten = 0;
            // Matching is by exact boxed runtime type, so null, enums, sbyte, decimal and structs
            // fall through to 0. Widths: byte and bool 1; char, short and ushort 2; int, uint and
            // float 4; long, ulong and double 8.
            switch (value)
            {
                case byte valueByte:
                    bytesWritten = WriteByte(valueByte);
                    break;
                case bool valueBool:
                    bytesWritten = WriteBytes(BitConverter.GetBytes(valueBool));
                    break;
                case char valueChar:
                    bytesWritten = WriteBytes(BitConverter.GetBytes(valueChar));
                    break;
                case double valueDouble:
                    bytesWritten = WriteBytes(BitConverter.GetBytes(valueDouble));
                    break;
                case short valueShort:
                    bytesWritten = WriteBytes(BitConverter.GetBytes(valueShort));
                    break;
                case int valueInt:
                    bytesWritten = WriteBytes(BitConverter.GetBytes(valueInt));
                    break;
                case long valueLong:
                    bytesWritten = WriteBytes(BitConverter.GetBytes(valueLong));
                    break;
                case float valueFloat:
                    bytesWritten = WriteBytes(BitConverter.GetBytes(valueFloat));
                    break;
                case ushort valueUInt16:
                    bytesWritten = WriteBytes(BitConverter.GetBytes(valueUInt16));
                    break;
                case uint valueUInt32:
                    bytesWritten = WriteBytes(BitConverter.GetBytes(valueUInt32));
                    break;
                case ulong valueUInt64:
                    bytesWritten = WriteBytes(BitConverter.GetBytes(valueUInt64));
                    break;
                case string valueString:
                    // Strings are written as raw UTF-8 bytes with no length prefix or terminator.
                    // An empty string returns 0, the same as an unsupported type.
                    bytesWritten = WriteBytes(Encoding.UTF8.GetBytes(valueString));
                    break;
                default:
                    bytesWritten = 0;
                    break;
            }
            return bytesWritten;
        }
    }
}
