/*
 * Holds client settings for reaching the import server: its address, an access token, an allowed
 * certificate thumbprint, a request timeout and a chunk size.
 */
using System;

namespace QualaNor.DataIntegration.Options
{
	public class ImportClientOptions
	{
		public const int DEFAULT_TIMEOUT_SECONDS = 300;
		public const int DEFAULT_CHUNK_SIZE = 200;

		public string ServerUrl { get; set; }
		public string AccessToken { get; set; }
		public string AllowCertificateWithThumbprint { get; set; }
		public double RequestTimeoutSeconds { get; set; } = DEFAULT_TIMEOUT_SECONDS;
		/// <summary>
		/// Computed on every read. For example, the default of 300 seconds gives a five-minute
		/// TimeSpan.
		/// </summary>
		public TimeSpan RequestTimeout => TimeSpan.FromSeconds(RequestTimeoutSeconds);
		public int ChunkSize { get; set; } = DEFAULT_CHUNK_SIZE;
	}
}
