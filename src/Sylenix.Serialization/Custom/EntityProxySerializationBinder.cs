/*
 * Changes the type name Json.NET records for a serialized type by passing the type through
 * GetEntityType before the default binder names it.
 */
using System;
using Newtonsoft.Json.Serialization;

namespace Sylenix.Serialization.Custom
{
    public class EntityProxySerializationBinder : DefaultSerializationBinder
    {
        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            var type = serializedType.GetEntityType();
            base.BindToName(type, out assemblyName, out typeName);
        }
    }
}
