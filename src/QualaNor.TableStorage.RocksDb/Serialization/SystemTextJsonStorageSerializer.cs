/*
 * Serializes a value as JSON of its runtime type, prefixed by that type's name, so reading can
 * restore the concrete type instead of the declared one. Serialize writes a two-byte little-endian
 * length, the UTF-8 type name, then the JSON. Deserialize parses the same layout and falls back to
 * the declared type when the name can't be resolved.
 */
using System;
using System.Buffers.Binary;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace QualaNor.TableStorage.RocksDb.Serialization;

/// <summary>
/// System.Text.Json-based storage serializer. Stores the runtime type name as a
/// little-endian UInt16-prefixed header so values are restored to their concrete type
/// when that type can be resolved.
/// </summary>
[RequiresUnreferencedCode("System.Text.Json requires unreferenced code for polymorphic serialization.")]
[RequiresDynamicCode("System.Text.Json requires dynamic code for polymorphic serialization.")]
public class SystemTextJsonStorageSerializer : IStorageSerializer
{
    private static readonly JsonSerializerOptions Options = new()
    {
        PropertyNamingPolicy = null,
        WriteIndented = false,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Converters = { new JsonStringEnumConverter() }
    };

    public byte[] Serialize(object value, Type type)
    {
        var runtimeType = value.GetType();
        // The assembly-qualified name lets Type.GetType find types outside the calling assembly
        // and core library.
        var typeName = runtimeType.AssemblyQualifiedName ?? runtimeType.FullName ?? runtimeType.Name;
        var typeBytes = Encoding.UTF8.GetBytes(typeName);
        // The length fits in two bytes, so names over 65535 bytes can't be encoded.
        if (typeBytes.Length > ushort.MaxValue)
        {
            throw new InvalidOperationException($"Type name exceeds maximum length: {typeName}");
        }

        // Using the runtime type writes a derived type's own members too.
        var payload = JsonSerializer.SerializeToUtf8Bytes(value, runtimeType, Options);
        var result = new byte[2 + typeBytes.Length + payload.Length];
        // The low byte comes first, so a 300-byte name is stored as 0x2C, 0x01.
        result[0] = (byte)(typeBytes.Length & 0xFF);
        result[1] = (byte)((typeBytes.Length >> 8) & 0xFF);
        Buffer.BlockCopy(typeBytes, 0, result, 2, typeBytes.Length);
        Buffer.BlockCopy(payload, 0, result, 2 + typeBytes.Length, payload.Length);
        return result;
    }

    public object? Deserialize(byte[] data, Type type)
    {
        if (data.Length < 2)
        {
            throw new InvalidOperationException("Data is too short to contain a type header.");
        }

        // A zero length skips type resolution and the declared type is used.
        var typeNameLength = data[0] | (data[1] << 8);
        if (data.Length < 2 + typeNameLength)
        {
            throw new InvalidOperationException("Data is too short to contain the declared type name.");
        }

        var targetType = type;
        if (typeNameLength > 0)
        {
            var typeName = Encoding.UTF8.GetString(data, 2, typeNameLength);
            // An unknown name gives null, which leaves the declared type in place.
            var resolved = Type.GetType(typeName);
            if (resolved != null)
            {
                targetType = resolved;
            }
        }

        return JsonSerializer.Deserialize(data.AsSpan(2 + typeNameLength), targetType, Options);
    }
}
