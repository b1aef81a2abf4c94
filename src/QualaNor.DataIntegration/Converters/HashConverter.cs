/*
 * Hashes a set of values with SHA-512 or SHA-256. Each public method creates its own algorithm and
 * hands it to one shared routine, which may filter the values, serializes them to BSON and hashes
 * the resulting bytes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using System.IO;
using System.Security.Cryptography;

namespace QualaNor.DataIntegration.Converters;

public static class HashConverter
{
    public static byte[] Sha512Convert(params object[] item)
    {
        return Sha512Convert(HashOptions.None, item);
    }

    public static byte[] Sha512Convert(HashOptions hashOptions, params object[] item)
    {
        using (var hashAlgorithm = SHA512.Create())
        {
            return Convert(hashAlgorithm, hashOptions, item);
        }
    }

    public static byte[] Sha256Convert(params object[] item)
    {
        return Sha256Convert(HashOptions.None, item);
    }

    public static byte[] Sha256Convert(HashOptions hashOptions, params object[] item)
    {
        using (var hashAlgorithm = SHA256.Create())
        {
            return Convert(hashAlgorithm, hashOptions, item);
        }
    }

    private static byte[] Convert(this HashAlgorithm hashAlgorithm, HashOptions hashOptions, object item)
    {
        using (var memoryStream = new MemoryStream())
        {
            // The params array arrives as one object, and its elements become the items; any other
            // value would be wrapped as a single item.
            var items = item as IEnumerable<object> ?? new[] { item };

            if (hashOptions == HashOptions.CaseInsensitive)
            {
                // Only top-level strings are lowered, so ("ABC", 5) and ("abc", 5) give the same
                // digest, while strings inside nested objects keep their case.
                items = items.Select(m => m is string stringM ? stringM.ToLowerInvariant() : m);
            }
            else if (hashOptions == HashOptions.SkipFileInfo)
            {
                // File and folder details describe where a value lies on this machine, not the value.
                items = items.Where(m => m is not FileSystemInfo);
            }

            // The writer is closed at the end of this block, before ToArray runs, so the copied
            // bytes hold the finished BSON.
            using (var writer = new BsonDataWriter(memoryStream))
            {
                var serializer = new JsonSerializer();
                serializer.Serialize(writer, items);
            }

            var bytes = memoryStream.ToArray();

            hashAlgorithm.ComputeHash(bytes);

            return hashAlgorithm.Hash;
        }
    }
}

public enum HashOptions
{
    None,
    CaseInsensitive,
    SkipFileInfo,
}
