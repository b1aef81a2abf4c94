/*
 * Response carrying a wearer identifier: its type, a length byte, then that many data bytes.
 * GetMaxLength caps the whole response at 64 bytes.
 */
using BinarySerialization;
using System.Collections.Generic;

namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    public class ReadWearerIdResponse : CommandDataResponse
    {
        public override int? GetMaxLength()
        {
            return 64;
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
