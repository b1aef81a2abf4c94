/*
 * Attribute holding either a fixed Length or the Name of a property that holds a byte length.
 * BinarySerializer uses only the Name form, which HasName detects.
 */
using System;

namespace Sylenix.Serialization.Binary
{
    public class FieldLength : Attribute
    {
        public FieldLength(int length)
        {
            this.Length = length;
        }

        public FieldLength(string name)
        {
            this.Name = name;
        }

        public int Length { get; set; }

        public string Name { get; set; }

        internal bool HasName()
        {
            return Name != null && Name != string.Empty;
        }
    }
}
