using MessagePack;
using MessagePack.Resolvers;

namespace QualaNor.TableStorage.RocksDb.Serialization;

/// <summary>
/// MessagePack-based storage serializer using the typeless contractless resolver without
/// compression. Payloads whose root is a Typeless extension (type code 100) are read back
/// with the Typeless deserializer so that their concrete runtime type is kept.
/// </summary>
public class MessagePackStorageSerializer : IStorageSerializer
{
    /// <summary>
    /// The MessagePack extension type code MessagePack-CSharp's Typeless resolver uses when
    /// writing a runtime-typed value.
    /// </summary>
    private const int LegacyTypelessExtensionTypeCode = 100;

    /// <summary>
    /// The Typeless contractless resolver writes the runtime type into the payload. Omitting the
    /// assembly version and allowing a mismatch lets values be read back after assemblies change
    /// version.
    /// </summary>
    private static readonly MessagePackSerializerOptions Options = MessagePackSerializerOptions.Standard
        .WithResolver(TypelessContractlessStandardResolver.Instance)
        .WithOmitAssemblyVersion(true)
        .WithAllowAssemblyVersionMismatch(true)
        .WithCompression(MessagePackCompression.None);

    public byte[] Serialize(object value, Type type)
    {
        return MessagePackSerializer.Serialize(type, value, Options);
    }

    public object? Deserialize(byte[] data, Type type)
    {
        if (data is not null && data.Length > 0)
        {
            var reader = new MessagePackReader(data);
            // Reading the header advances only this local reader. The full data is then decoded
            // again from the start.
            if (reader.NextMessagePackType == MessagePackType.Extension
                && reader.ReadExtensionFormatHeader().TypeCode == LegacyTypelessExtensionTypeCode)
            {
                // A Typeless root embeds the concrete type name, so it is decoded with
                // Typeless and the actual runtime type kept rather than up-cast to the declared type.
                var legacyValue = MessagePackSerializer.Typeless.Deserialize(data, Options);
                // A null value passes through. A non-null value of the wrong type throws rather
                // than being returned as the declared type.
                if (legacyValue is not null && !type.IsInstanceOfType(legacyValue))
                {
                    throw new MessagePackSerializationException(
                        $"Legacy value of type {legacyValue.GetType()} cannot be read as {type}.");
                }

                return legacyValue;
            }
        }

        // Null or empty data falls through to the standard deserializer with the declared type.
        return MessagePackSerializer.Deserialize(type, data, Options);
    }
}
