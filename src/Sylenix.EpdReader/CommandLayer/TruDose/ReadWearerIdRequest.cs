/*
 * Request whose only field picks which wearer identifier type to read back.
 */
using BinarySerialization;

namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    public class ReadWearerIdRequest : CommandData
    {
        [FieldOrder(1)]
        public WearerIdType WearerIdType { get; set; }
    }
}
