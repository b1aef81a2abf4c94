using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Text;

namespace QualaNor.TableStorage.RocksDb.Serialization;

public class NewtonsoftJsonStorageSerializer : IStorageSerializer
{
    /// <summary>
    /// Objects carry a $type field, so the stored concrete type is restored on read instead of the
    /// declared type. The binder lets a $type name only the types this program stores.
    /// </summary>
    private static readonly JsonSerializerSettings Settings = new()
    {
        TypeNameHandling = TypeNameHandling.Objects,
        SerializationBinder = new StoredTypeBinder()
    };

    /// <summary>
    /// Binds a $type only to a type of this program, or to a generic collection, array or plain
    /// value built from such types; any other type name is refused.
    /// </summary>
    private sealed class StoredTypeBinder : DefaultSerializationBinder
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
                || type.IsGenericType && type.Namespace == "System.Collections.Generic")
              && type.GetGenericArguments().All(IsStoredType);
    }

    public byte[] Serialize(object value, Type type)
    {
        var json = JsonConvert.SerializeObject(value, Settings);
        return Encoding.UTF8.GetBytes(json);
    }

    public object Deserialize(byte[] data, Type type)
    {
        var json = Encoding.UTF8.GetString(data);
        // The '!' only suppresses the compiler warning. A JSON "null" payload still returns null.
        return JsonConvert.DeserializeObject(json, type, Settings)!;
    }
}
