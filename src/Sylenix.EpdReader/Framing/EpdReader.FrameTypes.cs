/*
 * Defines the binary layout of a device frame for the BinarySerialization library. A Frame holds
 * FrameData (address, then session) followed by a CRC-16 computed over that data. FrameShort
 * differs only by reporting a short address. FrameAddress reads that flag from the enclosing Frame
 * during serialization, so it reads and writes three address bytes instead of four.
 */
using BinarySerialization;
using Sylenix.EpdReader.SessionLayer;
using System;
using System.IO;

namespace Sylenix.EpdReader.Framing
{
    public class Frame
    {
        public const int FRAME_MAX_PAYLOAD = 255;

        public Frame(FrameData frameData)
        {
            Data = frameData;
        }

        public Frame()
        {
            Data = new();
        }

        [Ignore]
        public virtual bool IsShortAddress => false; // overridden by FrameShort to be true

        /// <summary>
        /// The CRC is calculated over the serialized Data bytes and written into Crc, which follows
        /// them.
        /// </summary>
        [FieldOrder(2)]
        [FieldCrc16(nameof(Crc), Polynomial = 0x1021, InitialValue = 0xFFFF, IsDataReflected = true, IsRemainderReflected = true, FinalXor = 0xFFFF)]
        public FrameData Data { get; set; }

        [FieldOrder(3)]
        public ushort Crc { get; set; }
    }

    /// <summary>
    /// A variant of Frame that has a 3-byte rather than 4-byte serial number
    /// </summary>
    public class FrameShort : Frame
    {
        public FrameShort(FrameData frameData)
            : base(frameData)
        {
        }

        public FrameShort()
        {
        }

        [Ignore]
        public override bool IsShortAddress => true;
    }

    public class FrameAddress : IBinarySerializable
    {
        public FrameAddress()
        {
        }

        public FrameAddress(uint address, bool isShortAddress = false)
        {
            Address = address;
            IsShortAddress = isShortAddress;
        }

        [Ignore]
        public uint Address { get; set; }

        [Ignore]
        public bool IsShortAddress { get; set; }

        public void Deserialize(Stream stream, Endianness endianness, BinarySerializationContext serializationContext)
        {
            // The grandparent value is the Frame that contains the FrameData holding this address.
            // When it is not a Frame, the IsShortAddress already set on this instance is used.
            if (serializationContext.ParentContext.ParentValue is Frame frame)
            {
                IsShortAddress = frame.IsShortAddress;
            }

            var length = IsShortAddress ? 3 : 4; // Override length if short address specified
            // Always a four-byte buffer, so after a three-byte read the remaining byte stays zero.
            // BitConverter uses the machine's byte order, so on little-endian hosts that zero is
            // the top byte.
            var address = new byte[4];
            stream.Read(address, 0, length);
            Address = BitConverter.ToUInt32(address);
        }

        public void Serialize(Stream stream, Endianness endianness, BinarySerializationContext serializationContext)
        {
            if (serializationContext.ParentContext.ParentValue is Frame frame)
            {
                IsShortAddress = frame.IsShortAddress;
            }

            var length = IsShortAddress ? 3 : 4; // Override length if short address specified
            // For short addresses only the first three bytes of the machine-order representation
            // are written, which on little-endian hosts drops the top byte.
            var address = BitConverter.GetBytes(Address);
            stream.Write(address, 0, length);
        }
    }

    public class FrameData
    {
        public FrameData()
        {
        }

        public FrameData(uint serialNumber, Session session, bool isShortAddress = false)
        {
            Address = new FrameAddress(serialNumber, isShortAddress);
            Session = session;
        }

        [FieldOrder(0)]
        public FrameAddress Address { get; set; }

        [FieldOrder(1)]
        public Session Session { get; set; }
    }
}
