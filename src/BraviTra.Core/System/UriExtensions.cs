/*
 * Swaps the scheme of an absolute URI and keeps the rest of it unchanged.
 */
using System;

namespace System
{
    public static class UriExtensions
    {
        public static Uri ReplaceScheme(this Uri uri, string newScheme)
        {
            if (!uri.IsAbsoluteUri)
            {
                throw new InvalidOperationException("The scheme of a relative URI cannot be replaced. The URI must be absolute.");
            }

            var pathAndQuery = uri.AbsoluteUri.Substring(uri.Scheme.Length);
            return new Uri(newScheme + pathAndQuery, UriKind.Absolute);
        }
    }
}
