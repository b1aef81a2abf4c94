using System.Globalization;
using Sylenix.CS.Universal.Converters;

namespace QualaNor.Core.Endpoints.Logging.Recording;

/// <summary>
/// A log line is "R" or "W", the delay in milliseconds and the bytes in hex, separated by tabs,
/// e.g. "W	120	0A1B2C".
/// </summary>
public static class EndpointLogLineConverter
{
    private const char SEPARATOR = '\t';

    public static string Serialize(EndpointLogLine logLine)
        => string.Join(SEPARATOR,
            logLine.ReadOrWrite == ReadOrWrite.Read ? "R" : "W",
            logLine.DelayMs.ToString(CultureInfo.InvariantCulture),
            HexConverter.ToString(logLine.Bytes ?? []));

    public static bool TryParse(string line, out EndpointLogLine logLine)
    {
        logLine = null;
        var parts = line?.Split(SEPARATOR);
        if (parts is not { Length: 3 } || (parts[0] != "R" && parts[0] != "W")
            || !long.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var delayMs)
            || parts[2].Length % 2 != 0 || !parts[2].All(Uri.IsHexDigit))
            return false;

        logLine = new EndpointLogLine
        {
            ReadOrWrite = parts[0] == "R" ? ReadOrWrite.Read : ReadOrWrite.Write,
            DelayMs = delayMs,
            Bytes = HexConverter.FromString(parts[2]).ToArray()
        };
        return true;
    }
}
