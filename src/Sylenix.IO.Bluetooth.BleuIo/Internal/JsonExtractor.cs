/*
 * Finds the first brace-balanced {...} substring using .NET balancing groups, nested braces
 * included; it checks balance, not JSON syntax.
 */
using System.Text.RegularExpressions;

namespace Sylenix.IO.Bluetooth.BleuIo.Internal;

internal static class JsonExtractor
{
	public static bool TryExtractValidJson(string input, out string? json)
	{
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
