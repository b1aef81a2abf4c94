/*
 * A display attribute that also carries a unit label and a decimal precision. Precision stays 0
 * unless it is passed in or set by name.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Resources;
using System;

namespace QualaNor.SensorTypes.Attributes
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class UnitsAttribute : DisplayAttribute
    {
        public UnitsAttribute(string name) : base(name) { }
        public UnitsAttribute(string name, int precision) : base(name) => Precision = precision;
        public UnitsAttribute(string name, Type resourceType) : base(name, resourceType) { }

        public int Precision { get; set; }
    }
}
