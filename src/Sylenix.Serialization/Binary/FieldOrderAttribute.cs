/*
 * Attribute whose Order sets a property's position in the binary layout; unmarked properties sort
 * as 0.
 */
using System;

namespace Sylenix.Serialization.Binary
{
    public class FieldOrderAttribute : Attribute
    {
        public FieldOrderAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; set; }
    }
}
