/*
 * Attaches description text to any target, either as a literal or as a key resolved through
 * TextAttribute.
 */
using System;

namespace Sylenix.CS.Attributes
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class DescriptionAttribute : TextAttribute
    {
        public DescriptionAttribute(string name)
            : base(name) { }

        public DescriptionAttribute(string name, Type resourceType)
            : base(name, resourceType) { }
    }
}
