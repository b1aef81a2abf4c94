/*
 * Marks a class with collection display text; the name and optional resource lookup come from
 * TextAttribute, which resolves DisplayName.
 */
using System;

namespace Sylenix.CS.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class CollectionDisplayAttribute : TextAttribute
    {
        public CollectionDisplayAttribute() { }

        public CollectionDisplayAttribute(string name)
            : base(name) { }

        public CollectionDisplayAttribute(string name, Type resourceType)
            : base(name, resourceType) { }
    }
}
