using System.Text.RegularExpressions;

namespace BraviTra.Reader.Bluetooth.BleuIo.Internal;

static class JsonExtractor
{
    /// <summary>
    /// Finds the first brace-balanced block. "x{a:{b:1}}y" yields "{a:{b:1}}". An opening brace
    /// that never closes gives false with a null json.
    /// </summary>
    public static bool TryExtractValidJson(string input, out string json)
    {
        // The balancing group o counts open braces, and the final conditional fails the match
        // while any stay open.
        var regex = new Regex(@"\{(?:[^{}]|(?<o>\{)|(?<-o>\}))*\}(?(o)(?!))");
        var match = regex.Match(input);
        if (match.Success)
        {
            json = match.Value;
            return true;
        }

        json = null;
        return false;
    }
}
