/*
 * Converts values to bytes and back, given each value's declared type.
 */
namespace QualaNor.TableStorage.RocksDb.Serialization;

public interface IStorageSerializer
{
    byte[] Serialize(object value, Type type);
    object? Deserialize(byte[] data, Type type);
}
