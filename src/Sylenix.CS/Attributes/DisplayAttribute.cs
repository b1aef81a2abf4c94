/*
 * Attaches display text to any target; TextAttribute supplies the name, the resource lookup and
 * DisplayName resolution.
 */
using System;

namespace Sylenix.CS.Attributes
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class DisplayAttribute : TextAttribute
    {
        public DisplayAttribute() { }

        public DisplayAttribute(string name)
            : base(name) { }

        public DisplayAttribute(string name, Type resourceType)
            : base(name, resourceType) { }
    }
}
