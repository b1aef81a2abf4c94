using Newtonsoft.Json;
using Sylenix.Serialization.Bson;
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
        SerializationBinder = new BsonNetSerializer.StoredTypeBinder()
    };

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
