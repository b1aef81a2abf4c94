/*
 * Deserializes an object from a whole byte array by wrapping the array in a memory stream read
 * through an ASCII BinaryReader.
 */
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Interfaces;

internal static class IDmcDeserializableExtensions
{
    public static void Deserialize(this IDmcDeserializable deserializable, byte[] data)
    {
        using var memoryStream = new MemoryStream(data);
        using var binaryReader = new BinaryReader(memoryStream, System.Text.Encoding.ASCII);
        deserializable.Deserialize(binaryReader);
    }
}
