using Sylenix.Serialization.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Serialization;
using System;
using System.IO;
using System.Linq;

namespace Sylenix.Serialization.Bson
{
    public static class BsonNetSerializer
    {
        /// <summary>
        /// One binder for every serializer, so the type names it has looked up stay cached.
        /// </summary>
        private static readonly StoredTypeBinder binder = new StoredTypeBinder();

        private static JsonSerializer serializer
        {
            get
            {
                JsonSerializer S = new JsonSerializer();
                S.Converters.Add(new PreciseIsoDateTimeConverter(3));
                S.Converters.Add(new CastToStringJsonConverter());
                S.TypeNameHandling = TypeNameHandling.Objects;
                S.SerializationBinder = binder;

                return S;
            }
        }

        /// <summary>
        /// Binds a $type only to a type of this program (built in, or built at run time on one of
        /// its types, as custom measurements are), or to a generic collection, array or plain value
        /// built from such types; any other type name is refused.
        /// </summary>
        public sealed class StoredTypeBinder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = base.BindToType(assemblyName, typeName);
                return IsStoredType(type) ? type : throw new JsonSerializationException($"Type '{typeName}' is not allowed.");
            }

            private static bool IsStoredType(Type type) => type.HasElementType
                ? IsStoredType(type.GetElementType())
                : (type.IsValueType || type == typeof(string) || type == typeof(object)
                    || type.Assembly == typeof(StoredTypeBinder).Assembly
                    || type.Assembly.IsDynamic && type.BaseType?.Assembly == typeof(StoredTypeBinder).Assembly
                    || type.IsGenericType && type.Namespace == "System.Collections.Generic")
                  && type.GetGenericArguments().All(IsStoredType);
        }

        /// <summary>
        /// Deserialize BSON received in param "data" to an object. 
        /// </summary>
        public static T DeserializeBsonNet<T>(this byte[] data)
        {
            var obj = (T)DeserializeBsonNet(data, typeof(T));
            return obj;
        }
        public static object DeserializeBsonNet(byte[] data, Type T)
        {
            object obj = null;

            if (data != null)
                using (MemoryStream ms = new MemoryStream(data))
                using (BsonDataReader reader = new BsonDataReader(ms, false, System.DateTimeKind.Utc))
                {
                    obj = serializer.Deserialize(reader, T);
                }

            return obj;
        }
        /// <summary>
        /// Serialize object received in param "data" to BSON. Object will be serialized by BSON.NET
        /// </summary>
        public static byte[] SerializeBsonNet(this object data)
        {
            byte[] bytes = null;

            if (data != null)
                using (MemoryStream ms = new MemoryStream())
                using (BsonDataWriter wr = new BsonDataWriter(ms))
                {
                    serializer.Serialize(wr, data);
                    bytes = ms.ToArray();
                }

            return bytes;
        }
    }
}
