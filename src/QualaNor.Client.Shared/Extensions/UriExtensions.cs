/*
 * Replaces the scheme of an absolute URI by keeping everything in AbsoluteUri after the old
 * scheme's characters and prefixing the new one.
 */
using System;

namespace QualaNor.Client.Shared.Extensions
{
    public static class UriExtensions
    {

        public static Uri ReplaceScheme(this Uri uri, string newScheme)
        {
            if (!uri.IsAbsoluteUri) { throw new InvalidOperationException("The scheme of a relative URI cannot be replaced. The URI must be absolute."); }

            // The kept remainder starts at the colon, so newScheme must be passed without a colon,
            // for example "https".
            var path = uri.AbsoluteUri.Substring(uri.Scheme.Length);
            var newUriText = newScheme + path;
            var result = new Uri(newUriText, UriKind.Absolute);
            return result;
        }
    }
}
