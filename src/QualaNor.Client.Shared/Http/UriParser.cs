using System;
using QualaNor.Client.Shared.Resources;

namespace QualaNor.Client.Shared.Http
{
	public class UriParser
	{
		public Uri ParseUri(string uriString)
		{
			if (string.IsNullOrEmpty(uriString))
				throw new ArgumentNullException(nameof(uriString));

			if (!Uri.IsWellFormedUriString(uriString, UriKind.Absolute) ||
				(Uri.TryCreate(uriString, UriKind.Absolute, out Uri uri) && !uriString.StartsWith(uri.Scheme + "://")))
			{
				uriString = string.Format("{0}://{1}", Uri.UriSchemeHttp, uriString);
			}

			Uri parsedUri = CreateUrl(uriString);

			// The URI spec says that anything after the path is the query. Get rid of the query.
			if (!string.IsNullOrEmpty(parsedUri.Query))
			{
				string newUriString = parsedUri.AbsoluteUri.Substring(0, parsedUri.AbsoluteUri.LastIndexOf(parsedUri.Query));
				parsedUri = CreateUrl(newUriString);
			}

			if (!parsedUri.AbsoluteUri.EndsWith("/"))
			{
				string newUriString = parsedUri.AbsoluteUri + "/";
				parsedUri = CreateUrl(newUriString);
			}

			return parsedUri;
		}

		private static Uri CreateUrl(string uriString)
		{
			Uri uri;

			// Anything that is not absolute, or whose scheme is not http or https (for example
			// ftp), throws ArgumentException with the localized InvalidUrl message.
			if (!Uri.TryCreate(uriString, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
			{
				throw new ArgumentException(string.Format(LocalizedText.InvalidUrl_Format, uriString));
			}

			return uri;
		}
	}
}
