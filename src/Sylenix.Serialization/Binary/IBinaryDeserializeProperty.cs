using System.Reflection;

namespace Sylenix.Serialization.Binary
{
    /// <summary>
    /// IBinaryDeserializeProperty allows one to implement a custom property deserialization methods.
    /// Typically used for normalizing bytes from C/C++ memory alignment or 32/64 bit memory alignment.
    /// </summary>
    public interface IBinaryDeserializeProperty
    {
        /// <summary>
        /// Returns whether the property was handled; result holds the value read from reader for
        /// propertyInfo.
        /// </summary>
        bool DeserializeProperty(ByteReader reader, object context, PropertyInfo propertyInfo, out object result);
    }
}
