/*
 * Exposes a read-only access token and server thumbprint as strings.
 */
namespace BraviTra.Telemetry.Interfaces
{
	public interface ITelemetryAppState
	{
		public string AccessToken { get; }
		public string ServerThumbprint { get; }
	}
}
