/*
 * Marks every cookie the container returns for a URI as expired.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace System.Net
{
    public static class CookieContainerExtensions
    {
        public static void ExpireCookies(this CookieContainer cookieContainer, Uri uri)
        {
            // GetCookies returns only cookies whose domain and path match the URI, so cookies for
            // other paths are left as they were.
            foreach (Cookie cookie in cookieContainer.GetCookies(uri))
            {
                cookie.Expired = true;
            }
        }
    }
}
