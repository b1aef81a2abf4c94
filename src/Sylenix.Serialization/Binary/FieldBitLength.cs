/*
 * Declares an attribute that records one integer, Length, given at construction.
 */
using System;

namespace Sylenix.Serialization.Binary
{
    public class FieldBitLength : Attribute
    {
        public FieldBitLength(int length)
        {
            this.Length = length;
        }

        public int Length { get; set; }
    }
}
