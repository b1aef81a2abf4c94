/*
 * Marks a class or interface with a full type name string, readable later through TypeName; the
 * attribute does nothing else itself.
 */
using System;

namespace BraviTra.Core.Net
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class JsonDerivedTypeContractAttribute : Attribute
    {
        public JsonDerivedTypeContractAttribute(string fullTypeName)
        {
            TypeName = fullTypeName;
        }

        public string TypeName { get; }
    }
}
