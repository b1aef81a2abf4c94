/*
 * A related-property link for thresholds, with Order to place them. Unlike its base, only one is
 * allowed per member.
 */
using System;

namespace QualaNor.SensorTypes.Attributes
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class ThresholdPropertyAttribute : RelatedPropertyAttribute
    {
        public ThresholdPropertyAttribute(Type type, string propertyName) : base(type, propertyName) { }

        public int Order { get; set; }
    }
}
