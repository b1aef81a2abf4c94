/*
 * Reads a wearer data block of exactly ID_LENGTH (16) bytes with no length prefix in front of it.
 */
using BinarySerialization;
using System.Collections.Generic;

namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    public class ReadWearerDataResponse : CommandDataResponse
    {
        public const int ID_LENGTH = 16;

        [FieldOrder(0)]
        [FieldCount(ID_LENGTH)]
        public List<byte> Data { get; set; }
    }
}
