/*
 * Declares a hook for writing one reflected property through a ByteWriter.
 */
using System.Reflection;

namespace Sylenix.Serialization.Binary
{
    public interface IBinarySerializeProperty
    {
        bool SerializeProperty(ByteWriter byteWriter, object context, PropertyInfo propertyInfo);
    }
}
