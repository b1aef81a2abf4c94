/*
 * Builds and parses the ASCII frames exchanged with a reader. Each frame is message text between a
 * leading line feed and a trailing carriage return, and the text ends with a two-hex-digit
 * checksum over all the characters before it. Ordinary 10-character commands also carry a byte sum
 * over their hex payload, placed before the checksum. The Format methods build outgoing frames,
 * and ParseResponse checks framing and checksum before splitting a reply into reader id, command,
 * Dmid and data.
 */
using Sylenix.CS.Universal.Converters;
using Microsoft.Extensions.Logging;
using System.Text;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Serialization;

public static class Dmc2000MessageFormatter
{
    public enum Dmc2000Result
    {
        Ok = 0,
        Fail = 1,
        BadHandle = 2,
        NoResponse = 3,
        BadResponse = 4,
    }

    const byte LINE_FEED = 0x0A;
    const byte CARRIAGE_RETURN = 0x0D;

    /// <summary>
    /// The text before framing is readerId, the fixed "001000", command, dmid, then data; the
    /// lengths of the first four are checked, but data is not.
    /// </summary>
    public static byte[] FormatRequest(string readerId, string command, string dmid, string data = "")
    {
        if (string.IsNullOrEmpty(readerId) || readerId.Length != 2)
        {
            throw new ArgumentException("ReaderID must be exactly 2 digits", nameof(readerId));
        }
        if (string.IsNullOrEmpty(command) || (command.Length != 4 && command.Length != 10))
        {
            throw new ArgumentException("Command must be exactly 4 characters (Poll) or 10 characters (other commands)", nameof(command));
        }
        if (string.IsNullOrEmpty(dmid) || dmid.Length != 6)
        {
            throw new ArgumentException("DMID must be exactly 6 digits", nameof(dmid));
        }

        var messageWithoutSum = $"{readerId}{"001000"}{command}{dmid}{data}";

        var byteSum = "";
        // Only 10-character commands get a byte sum; 4-character commands go straight to the
        // checksum.
        if (command.Length != 4)
        {
            byteSum = CalculateByteSum(messageWithoutSum);
        }

        var messageWithSum = messageWithoutSum + byteSum;
        // The checksum is computed after the byte sum is appended, so it covers the byte sum as
        // well.
        var checkSum = CalculateCheckSum(messageWithSum);
        var messageContent = messageWithSum + checkSum;

        var asciiBytes = Encoding.ASCII.GetBytes(messageContent);
        // The two extra slots hold the LF at index 0 and the CR at the last index.
        var result = new byte[asciiBytes.Length + 2];
        result[0] = LINE_FEED;
        Array.Copy(asciiBytes, 0, result, 1, asciiBytes.Length);
        result[result.Length - 1] = CARRIAGE_RETURN;

        return result;
    }

    public static byte[] FormatPollRequest(string readerId)
    {
        if (string.IsNullOrEmpty(readerId) || readerId.Length != 2)
        {
            throw new ArgumentException("ReaderID must be exactly 2 digits", nameof(readerId));
        }

        // Poll frames carry only the reader id and a fixed code, with no dmid and no byte sum.
        var messageWithoutSum = readerId + "0F00";

        var checkSum = CalculateCheckSum(messageWithoutSum);
        var messageContent = messageWithoutSum + checkSum;

        var asciiBytes = Encoding.ASCII.GetBytes(messageContent);
        var result = new byte[asciiBytes.Length + 2];
        result[0] = LINE_FEED;
        Array.Copy(asciiBytes, 0, result, 1, asciiBytes.Length);
        result[result.Length - 1] = CARRIAGE_RETURN;

        return result;
    }

    public static byte[] FormatReaderDetectionRequest()
    {
        var messageContent = "014022";
        var checkSum = CalculateCheckSum(messageContent);
        var fullMessage = messageContent + checkSum;

        var asciiBytes = Encoding.ASCII.GetBytes(fullMessage);
        // Three extra slots, because this frame starts with two line feeds before the text.
        var result = new byte[asciiBytes.Length + 3];
        result[0] = LINE_FEED;
        result[1] = LINE_FEED;
        Array.Copy(asciiBytes, 0, result, 2, asciiBytes.Length);
        result[result.Length - 1] = CARRIAGE_RETURN;

        return result;
    }

    public static bool ValidateReaderDetectionResponse(byte[] responseBytes)
    {
        // This checks only the framing and the leading text; the checksum is not verified here.
        if (responseBytes is null || responseBytes.Length < 10)
        {
            return false;
        }

        if (responseBytes[0] != LINE_FEED || responseBytes[responseBytes.Length - 1] != CARRIAGE_RETURN)
        {
            return false;
        }

        var responseText = Encoding.ASCII.GetString(responseBytes, 1, responseBytes.Length - 2);
        return responseText.StartsWith("014023", StringComparison.OrdinalIgnoreCase);
    }

    public static Dmc2000Response ParseResponse(byte[] responseBytes)
    {
        if (responseBytes is null || responseBytes.Length < 5)
        {
            throw new ArgumentException("Response too short", nameof(responseBytes));
        }
        if (responseBytes[0] != LINE_FEED)
        {
            throw new ArgumentException("Response must start with LF");
        }
        if (responseBytes[responseBytes.Length - 1] != CARRIAGE_RETURN)
        {
            throw new ArgumentException("Response must end with CR");
        }

        var responseText = Encoding.ASCII.GetString(responseBytes, 1, responseBytes.Length - 2);

        if (responseText.Length < 2)
        {
            throw new ArgumentException("Response too short for CheckSum");
        }

        var receivedChecksum = responseText.Substring(responseText.Length - 2);
        var messageContent = responseText.Substring(0, responseText.Length - 2);
        var calculatedChecksum = CalculateCheckSum(messageContent);

        if (receivedChecksum.ToUpperInvariant() != calculatedChecksum.ToUpperInvariant())
        {
            throw new ArgumentException($"CheckSum mismatch: received {receivedChecksum}, calculated {calculatedChecksum}");
        }

        if (messageContent.Length < 8)
        {
            throw new ArgumentException("Response content too short");
        }

        var readerId = messageContent.Substring(0, 2);
        // Content shorter than 18 characters, or with "0F00" right after the reader id, is treated
        // as a poll reply with a 4-character command; otherwise the command is 10 characters long.
        var isPoll = messageContent.Length < 18 || messageContent.Substring(2, 4) == "0F00";
        var commandLength = isPoll ? 4 : 10;
        var commandStartIndex = 2;
        // For 26 characters of non-poll content: reader id is 0–1, command 2–11, characters 12–13
        // are skipped, dmid 14–19 and data 20–25. For a poll, dmid starts at 6 and the minimum
        // length is 12, so poll content of 8 to 11 characters throws.
        var dmidStartIndex = commandLength + (isPoll ? 2 : 4);
        var expectedMinLength = dmidStartIndex + 6;

        if (messageContent.Length < expectedMinLength)
        {
            throw new ArgumentException("Response content too short for expected format");
        }

        var response = new Dmc2000Response
        {
            ReaderId = readerId,
            Command = messageContent.Substring(commandStartIndex, commandLength),
            Dmid = messageContent.Substring(dmidStartIndex, 6),
            Data = messageContent.Length > expectedMinLength ? messageContent.Substring(expectedMinLength) : "",
            CheckSum = receivedChecksum,
        };

        return response;
    }

    internal static string CalculateByteSum(string data)
    {
        // Empty, odd-length or too-short input returns "00". Otherwise the first 10 characters are
        // skipped (in a FormatRequest message these are the reader id, "001000" and the first two
        // command characters), and the rest is decoded as hex.
        if (string.IsNullOrEmpty(data) || data.Length % 2 != 0 || data.Length < 11)
        {
            return "00";
        }

        byte sum = 0;
        var bytes = HexConverter.FromString(data.Substring(10));
        foreach (var b in bytes)
        {
            // Byte addition wraps modulo 256: 0x01 + 0x02 + 0xFF gives 0x02, which is returned as
            // "02".
            sum += b;
        }
        return sum.ToString("X2");
    }

    internal static string CalculateCheckSum(string messageContent)
    {
        if (string.IsNullOrEmpty(messageContent))
        {
            return "00";
        }

        byte sum = 0;

        var str = messageContent;
        for (var i = 0; i < str.Length; i++)
        {
            var chr = str[i];
            // Each character code is truncated to a byte and added with wraparound; for "01" that
            // is 0x30 + 0x31 = 0x61, giving "61".
            sum += (byte)chr;
        }

        return sum.ToString("X2");
    }

    public static bool ValidateCheckSum(byte[] messageBytes)
    {
        try
        {
            // Any ParseResponse failure, not only a checksum mismatch, makes this return false.
            ParseResponse(messageBytes);
            return true;
        }
        catch
        {
            return false;
        }
    }
}
