/*
 * Maps the user area record: two flag bytes, six-character display text, 19 raw bytes, a 13-byte
 * wearer name and four 6-byte messages. Deserialize and Serialize handle these in the same fixed
 * order, with byte fields carried as hex text. GetMessageAsHex renders a single message as hex for
 * display.
 */
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Extensions;
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Responses.ResponseData;

class Dmc2000UserAreaData : IDmc2000ResponseData, IDmc2000RequestData
{
    public ushort DisplayFlags { get; set; }
    public string DisplayText { get; set; } = string.Empty;
    public byte[] UserDefinedData { get; set; } = new byte[19];
    public string WearerName { get; set; } = string.Empty;
    public byte[] Message1 { get; set; } = new byte[6];
    public byte[] Message2 { get; set; } = new byte[6];
    public byte[] Message3 { get; set; } = new byte[6];
    public byte[] Message4 { get; set; } = new byte[6];

    public void Deserialize(StringReader data)
    {
        var displayFlagsBytes = data.ReadHexBytes(2);
        // The two bytes are swapped before BitConverter.ToUInt16, so on a little-endian host the
        // first byte read becomes the high byte: 0x12 followed by 0x34 gives 0x1234.
        DisplayFlags = BitConverter.ToUInt16([displayFlagsBytes[1], displayFlagsBytes[0]], 0);
        DisplayText = data.ReadDmcText(6);
        UserDefinedData = data.ReadHexBytes(19);
        var wearerNameBytes = data.ReadHexBytes(13);
        // Only trailing NUL padding is trimmed; NULs inside the name are kept.
        WearerName = System.Text.Encoding.ASCII.GetString(wearerNameBytes).TrimEnd('\0');
        Message1 = data.ReadHexBytes(6);
        Message2 = data.ReadHexBytes(6);
        Message3 = data.ReadHexBytes(6);
        Message4 = data.ReadHexBytes(6);
    }

    public string GetMessageAsHex(int messageNumber)
    {
        // Only 1 to 4 are valid; any other number throws ArgumentException.
        var messageBytes = messageNumber switch
        {
            1 => Message1,
            2 => Message2,
            3 => Message3,
            4 => Message4,
            _ => throw new ArgumentException("Message number must be 1-4", nameof(messageNumber))
        };
        return BitConverter.ToString(messageBytes).Replace("-", "");
    }

    public void Serialize(StringWriter data)
    {
        data.WriteUInt16FlagsLowHigh(DisplayFlags);
        data.WriteDmcText(StringWriterExtensions.TruncateToLast6(DisplayText), 6);
        data.WriteBytesHex(UserDefinedData);
        // The name is padded to 13 bytes, the same width Deserialize reads back.
        var wearerNameBytes = StringWriterExtensions.PadWearerNameToBytes(WearerName, 13);
        data.WriteBytesHex(wearerNameBytes);
        data.WriteBytesHex(Message1);
        data.WriteBytesHex(Message2);
        data.WriteBytesHex(Message3);
        data.WriteBytesHex(Message4);
    }
}
