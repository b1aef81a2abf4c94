/*
 * Pairs a server URI with its compatibility and an optional message. All three are set in the
 * constructor and only read afterwards.
 */
namespace BraviTra.Core.Net;

public class ServerCompatibilityResult
{
	public ServerCompatibilityResult(Uri uri, ServerCompatibility compatibility, string? message = null)
	{
		Uri = uri;
		Compatibility = compatibility;
		Message = message;
	}

	public Uri Uri { get; }
	public ServerCompatibility Compatibility { get; }
	public string? Message { get; }
}
