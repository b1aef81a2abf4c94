/*
 * Holds a format string for how a field or property value is displayed.
 */
using System;

namespace Sylenix.CS.Attributes
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class DisplayFormatAttribute : Attribute
    {
        public DisplayFormatAttribute(string dataFormatString)
        {
            // Only construction rejects null or empty; the public setter accepts any value
            // afterwards.
            if (string.IsNullOrEmpty(dataFormatString))
            {
                throw new ArgumentException("The data format string cannot be null or empty.");
            }

            DataFormatString = dataFormatString;
        }

        public string DataFormatString { get; set; }
    }
}
