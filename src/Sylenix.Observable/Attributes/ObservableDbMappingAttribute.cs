/*
 * Declares an attribute allowed once per field or property, carrying a property name and two
 * flags. Both constructors leave OverridesOriginalEvent true unless told otherwise.
 */
using System;

namespace Sylenix.Observable.Attributes
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class ObservableDbMappingAttribute : Attribute
    {
        public bool OverridesOriginalEvent { get; set; } = true;
        public string PropertyName { get; set; }
        public bool IsInternal { get; set; }


        public ObservableDbMappingAttribute() : base()
        {}

        /// <summary>
        /// Omitted optional arguments give OverridesOriginalEvent true and IsInternal false.
        /// </summary>
        public ObservableDbMappingAttribute(string propertyName, bool overridesOriginalEvent = true, bool isInternal = false)
        {
            this.PropertyName = propertyName;
            this.OverridesOriginalEvent = overridesOriginalEvent;
            this.IsInternal = isInternal;
        }
    }
}
