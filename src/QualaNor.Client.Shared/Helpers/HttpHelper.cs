/*
 * Validates TLS server certificates for HttpClient. A certificate with no policy errors passes. A
 * name mismatch or chain error passes only when the allowed thumbprint is "*" or equals the
 * certificate's thumbprint, ignoring case.
 */
using System;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace QualaNor.Client.Shared.Helpers
{
	public static class HttpHelper
	{
		public static string ALLOW_ALL_CERTIFICATES { get; } = "*";

		public static Func<HttpRequestMessage, X509Certificate2, X509Chain, SslPolicyErrors, bool> ServerCertificateCustomValidationCallback(string allowCertificateWithThumbprint)
		{
			return (httpRequestMessage, certificate2, chain, sslPolicyErrors) => Validate(certificate2, sslPolicyErrors, allowCertificateWithThumbprint);
		}

		public static bool Validate(this X509Certificate certificate, SslPolicyErrors sslPolicyErrors, string allowCertificateWithThumbprint)
		{
			// Wraps the certificate in X509Certificate2 so its Thumbprint can be compared.
			var certificate2 = new X509Certificate2(certificate);
			var result = Validate(certificate2, sslPolicyErrors, allowCertificateWithThumbprint);
			return result;
		}

		public static bool Validate(this X509Certificate2 certificate2, SslPolicyErrors sslPolicyErrors, string allowCertificateWithThumbprint)
		{
			// Other error flags on their own, such as a missing remote certificate, leave this
			// false, so the result is false.
			var allowWhenBadSslConfig = sslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateNameMismatch) || sslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateChainErrors);

			// Example: with ChainErrors, an allowed value of "ab12" and a thumbprint of "AB12",
			// the result is true. With the allowed value "cd34" it is false.
			var result = sslPolicyErrors == SslPolicyErrors.None || (allowWhenBadSslConfig && (allowCertificateWithThumbprint == ALLOW_ALL_CERTIFICATES || certificate2.Thumbprint.Equals(allowCertificateWithThumbprint, StringComparison.InvariantCultureIgnoreCase)));

			return result;
		}
	}
}
