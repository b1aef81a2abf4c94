using System;
using System.Linq;
using System.Text;
using Sylenix.CS.Universal.Converters;
using Microsoft.Extensions.Logging;
using Sylenix.Logging;

namespace Sylenix.ElectronicDosemeter.Dmc.Serialization;
internal partial class FrameSerializer
{

    internal static byte[] CreateChangeProtocolG3Frame(string serialNumber)
    {
        // The serial number is written into the frame as hex text, so it must be an even number of
        // hex digits.
        var raw =
            "01004000" + // reader id and change protocol function
            $" {serialNumber}" + // serial number
            " 0A00000A0A0A000000000000000000000000" +
            " AA55AA" +
            " 010100000000";

        var byteArray = HexConverter.FromString(raw.RemoveAllWhitespace());
        // The inner checksum covers only the decoded raw payload and is appended as two hex
        // digits.
        var checksum = CalculateChecksum(byteArray);

        var frame =
            " 01 0010 0008" + // start and 0010
            $" {raw}" + // transmission below, reader id and change protocol function.
            $" {checksum:X2}";

        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        var windows1252 = Encoding.GetEncoding(1252);
        var frameBytes = windows1252.GetBytes(frame.Replace(" ", ""));

        // The reader expects USB checksum in the frame with START and END byte in ASCII format.
        var restChecksum = CalculateChecksum(frameBytes);
        var checksumAsAscii = HexConverter.ToString(new[] { restChecksum });
        var resultFrame = new[] { (byte)0x0A }
            .Concat(frameBytes)
            .Concat(windows1252.GetBytes(checksumAsAscii))
            .Concat(new[] { (byte)0x0D })
            .ToArray();

        return resultFrame;
    }
}
