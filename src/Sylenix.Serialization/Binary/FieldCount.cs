/*
 * Attribute naming the property whose value gives an array's element count during deserialization.
 */
using System;

namespace Sylenix.Serialization.Binary
{
    public class FieldCount : Attribute
    {
        public FieldCount(string name)
        {
            this.Name = name;
        }

        public string Name { get; set; }
    }
}
