/*
 * Builds a wearer identifier write: the type, a byte length, then the id bytes. A zero terminator
 * is appended when there is room and the input does not already end in zero.
 */
using BinarySerialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    public class WriteWearerIdRequest : CommandData
    {
        public const int MAX_LENGTH = 64;

        public WriteWearerIdRequest()
        {
        }

        public WriteWearerIdRequest(WearerIdType wearerIdType, IEnumerable<byte> wearerId)
        {
            this.WearerIdType = wearerIdType;

            this.Data = wearerId.ToList();
            // Empty input becomes a single 0 byte. Example: {0x41, 0x42} becomes {0x41, 0x42,
            // 0x00} with Length 3. Input of 64 or more bytes, or input already ending in 0, gets
            // no terminator.
            if (this.Data.Count == 0 || (this.Data.Count > 0 && this.Data.Count < MAX_LENGTH && this.Data.LastOrDefault() != 0))
            {
                this.Data.Add(0);
            }

            // Only input longer than 64 bytes throws, so a 64-byte id without a terminator is
            // accepted.
            if (this.Data.Count > MAX_LENGTH)
            {
                throw new ArgumentException($"{nameof(wearerId)} is too long ({this.Data.Count}). it must be shorter than {MAX_LENGTH}");
            }

            // Set after the terminator is appended so that Length counts it; the 64-byte limit
            // keeps the value within a byte.
            this.Length = (byte)this.Data.Count;
        }

        [FieldOrder(1)]
        public WearerIdType WearerIdType { get; set; }

        [FieldOrder(2)]
        public byte Length { get; set; }

        [FieldOrder(3)]
        [FieldCount(nameof(Length))]
        public List<byte> Data { get; set; }
    }
}
