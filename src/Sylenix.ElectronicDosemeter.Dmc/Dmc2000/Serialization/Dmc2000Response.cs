/*
 * Holds the fields ParseResponse splits out of a reply and converts the hex Data text into bytes.
 */
namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Serialization;

public class Dmc2000Response
{
    public string ReaderId { get; init; } = string.Empty;
    public string Command { get; init; } = string.Empty;
    public string Dmid { get; init; } = string.Empty;
    public string Data { get; init; } = string.Empty;
    public string CheckSum { get; init; } = string.Empty;

    public byte[] GetDataBytes()
    {
        // Empty or odd-length Data gives an empty array, and "0AFF" gives {0x0A, 0xFF}; a non-hex
        // pair makes Convert.ToByte throw FormatException.
        if (string.IsNullOrEmpty(Data) || Data.Length % 2 != 0)
        {
            return [];
        }

        var bytes = new byte[Data.Length / 2];
        for (var i = 0; i < Data.Length; i += 2)
        {
            bytes[i / 2] = Convert.ToByte(Data.Substring(i, 2), 16);
        }

        return bytes;
    }
}
