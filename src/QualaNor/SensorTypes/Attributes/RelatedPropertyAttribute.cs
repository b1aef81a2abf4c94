/*
 * Links a member to a named property on another type; several links may be stacked on one member.
 */
using Newtonsoft.Json;
using System;
using System.Reflection;

namespace QualaNor.SensorTypes.Attributes
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    public class RelatedPropertyAttribute : Attribute
    {
        public RelatedPropertyAttribute(Type type, string propertyName)
        {
            Type = type;
            PropertyName = propertyName;
        }

        public Type Type { get; set; }
        public string PropertyName { get; set; }

        /// <summary>
        /// Property is looked up by reflection on first read and then cached. A missing property
        /// yields null, so the lookup runs again on each read.
        /// </summary>
        [JsonIgnore]
        public PropertyInfo Property => property ?? (property = Type.GetRuntimeProperty(PropertyName));
        PropertyInfo property;
    }
}
