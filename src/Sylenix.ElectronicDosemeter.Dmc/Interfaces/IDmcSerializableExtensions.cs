/*
 * Serializes an object to a new byte array by running its writer-based Serialize into a memory
 * stream through an ASCII BinaryWriter.
 */
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Interfaces;

internal static class IDmcSerializableExtensions
{
    public static byte[] Serialize(this IDmcSerializable serializable)
    {
        using var memoryStream = new MemoryStream();
        using (var writer = new BinaryWriter(memoryStream, System.Text.Encoding.ASCII))
        {
            serializable.Serialize(writer);

            memoryStream.Position = 0;

            return memoryStream.ToArray();
        }
    }
}
