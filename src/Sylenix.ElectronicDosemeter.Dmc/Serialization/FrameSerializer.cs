/*
 * Builds the byte frames sent to the DMC reader. A request is serialized to hex, given a CRC32
 * using MPEG-2 parameters, and prefixed with a frame type and a message type chosen from its
 * payload and function id. The text frame is then encoded as Windows-1252 bytes and wrapped in
 * 0x0A and 0x0D, with a one-byte additive checksum of those bytes written as two ASCII hex
 * characters.
 */
using System;
using System.Collections.Generic;
using System.Data.HashFunction.CRC;
using System.Linq;
using System.Text;
using Sylenix.CS.Universal.Converters;
using Sylenix.ElectronicDosemeter.Dmc.DmcRequests;
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;

namespace Sylenix.ElectronicDosemeter.Dmc.Serialization;

internal partial class FrameSerializer
{
    private static ICRC crc32Module = CRCFactory.Instance.Create(CRCConfig.CRC32_MPEG2);

    private static ILogger log => LogHelper.GetLogger<FrameSerializer>();

    /// <summary>
    /// Parses the hex string to bytes, hashes them, and reverses the hash bytes before encoding
    /// them back to hex.
    /// </summary>
    public static string CalculateCrc32(string payload)
    {
        var bytes = HexConverter.FromString(payload).ToArray();
        var crc32 = crc32Module.ComputeHash(bytes).Hash.Reverse();
        var getEncodedString = HexConverter.ToString(crc32);
        return getEncodedString;
    }

    /// <summary>
    /// Sums all bytes, wrapping at 256: 0xF0 + 0x20 gives 0x10, and empty input gives 0.
    /// </summary>
    public static byte CalculateChecksum(IEnumerable<byte> frame)
    {
        return frame.Aggregate((byte)0, (current, b) => (byte)(current + b));
    }

    public static byte[] CreateCommandFrame(DmcRequest dmcRequest)
    {
        var requestByteString = HexConverter.ToString(dmcRequest.Serialize());
        var crc32 = CalculateCrc32(requestByteString);

        var frameType = GetFrameType(dmcRequest);
        var messageType = GetMessageType(dmcRequest);

        // The spaces are only separators and are removed below. In Windows-1252, 'Æ' becomes the
        // single byte 0xC6, while each hex digit becomes its ASCII code.
        var frame = $"01 0023 {frameType} {messageType} {'Æ'} {requestByteString} {crc32}";

        log.Trace(m => m("Created DMC3000 Frame: {0}", frame));

        // Code page 1252 is not available on .NET Core until this provider is registered.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        var windows1252 = Encoding.GetEncoding(1252);
        var frameBytes = windows1252.GetBytes(frame.Replace(" ", ""));

        // The reader expects USB checksum in the frame with START and END byte in ASCII format. Calculated CRC32 is leading byte FIRST.
        // example: 01 0023 0250 0080 0E 000D4000010050442000AA55AA 06000002 18 4F37F79E
        var checksum = CalculateChecksum(frameBytes);
        // The checksum covers the ASCII characters, not the values they spell. It is appended as
        // two ASCII hex characters between the 0x0A start byte and the 0x0D end byte.
        var checksumAsAscii = HexConverter.ToString(new[] { checksum });
        var resultFrame = new[] { (byte)0x0A }
            .Concat(frameBytes)
            .Concat(windows1252.GetBytes(checksumAsAscii))
            .Concat(new[] { (byte)0x0D })
            .ToArray();

        return resultFrame;
    }

    /// <summary>
    /// Control payloads and config-style functions get 0015. Here a function counts as config-style
    /// if it carries request data and is not ReadConfig, or if its id lies in 40960..40987. A null
    /// function yields 0250.
    /// </summary>
    private static string GetFrameType(DmcRequest dmcRequest)
    {
        string frameType;
        switch (dmcRequest.PayloadType)
        {
            case DmcPayloadType.Control:
                frameType = "0015"; // Control message
                break;
            default:
                frameType
                    // Find function on request, then check id range
                    = (dmcRequest.Function?.DmcFunctionRequestData != null
                       && dmcRequest.Function is not {
                           DmcFunctionId: DmcFunctionRequestId.ReadConfig
                       })
                      || dmcRequest.Function is { DmcFunctionId: <= (DmcFunctionRequestId)40987 }
                      and { DmcFunctionId: >= (DmcFunctionRequestId)40960 }
                        ? "0015" // Config
                        : "0250"; // Primary function request (everything else)
                break;
        }

        return frameType;
    }

    /// <summary>
    /// A function that carries request data is a request (0450), unless it is SetClock,
    /// SetCompatibilityMode or ReadConfig. Otherwise ids 40960..40962 are writes (0710), and
    /// everything else, including a missing function, is a read (0080).
    /// </summary>
    private static string GetMessageType(DmcRequest dmcRequest)
    {
        string messageType;

        // If the payload is a Function then we are a request
        if (
            dmcRequest.Function?.DmcFunctionRequestData != null
            && dmcRequest.Function is not { DmcFunctionId: DmcFunctionRequestId.SetClock }
            and not { DmcFunctionId: DmcFunctionRequestId.SetCompatibilityMode }
            and not { DmcFunctionId: DmcFunctionRequestId.ReadConfig }
        )
            messageType = "0450"; // Request
        else
            messageType = dmcRequest.Function?.DmcFunctionId is { } id and <= (DmcFunctionRequestId)40962
                          and >= (DmcFunctionRequestId)40960
                              ? "0710" // Write
                              : "0080"; // Read (config or status functions)

        return messageType;
    }
}
