/*
 * Builds the fixed 16-byte wearer data payload, padding short input with 0xFF so that the
 * serialized block is always exactly ID_LENGTH bytes.
 */
using BinarySerialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    public class WriteWearerDataRequest : CommandData
    {
        public const int ID_LENGTH = 16;

        public WriteWearerDataRequest() { }

        /// <summary>
        /// Null wearerData throws from ToList. Input longer than 16 bytes throws ArgumentException,
        /// and exactly 16 bytes pass through unchanged.
        /// </summary>
        public WriteWearerDataRequest(IEnumerable<byte> wearerData)
        {
            this.Data = wearerData.ToList();

            if (this.Data.Count > ID_LENGTH)
            {
                throw new ArgumentException($"{nameof(wearerData)} is too long ({this.Data.Count}). it must be shorter than {ID_LENGTH}");
            }

            // Example: 10 input bytes get six 0xFF bytes appended.
            if (this.Data.Count < ID_LENGTH)
            {
                this.Data.AddRange(Enumerable.Repeat<byte>(0xFF, ID_LENGTH - this.Data.Count));
            }
        }

        [FieldOrder(0)]
        [FieldCount(ID_LENGTH)]
        public List<byte> Data { get; set; }
    }
}
