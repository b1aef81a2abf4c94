/*
 * Prepares and signs Azure Table storage REST requests with Shared Key authentication. AddHeaders
 * stamps a fresh client request id and the x-ms-date that the signature covers. Sign joins the
 * method, Content-MD5, Content-Type, x-ms-date and canonicalized resource with newlines, hashes
 * the result with HMAC-SHA256 under the base64-decoded account key and sets the Authorization
 * header. x-ms-date must be present before Sign runs, and the content headers and URI must already
 * be final, since they are part of what is signed.
 */
namespace System.Net.Http
{
    using global::System.Collections.Generic;
    using global::System.Globalization;
    using global::System.Linq;
    using global::System.Net.Http.Headers;
    using global::System.Security.Cryptography;
    using global::System.Text;

    public static class HttpRequestMessageExtensions
    {
        public static void AddHeaders(this HttpRequestMessage requestMessage)
        {
            requestMessage.Headers.Add("x-ms-client-request-id", Guid.NewGuid().ToString());
            // This exact string is what Sign later hashes, so it must not be changed after
            // signing.
            requestMessage.Headers.Add("x-ms-date", DateTime.UtcNow.ToString("R", DateTimeFormatInfo.InvariantInfo));

            if (requestMessage.Method == HttpMethod.Post || requestMessage.Method == HttpMethod.Put)
            {
                // Setting this header for POST and PUT requests per table storage REST API documentation: https://msdn.microsoft.com/en-us/library/azure/dd179392.aspx
                requestMessage.Headers.Add("Prefer", "return-no-content");
                requestMessage.Headers.Add("DataServiceVersion", "3.0");
            }

            requestMessage.Headers.Add("Connection", "Keep-Alive");
        }

        public static void Sign(this HttpRequestMessage requestMessage, string accountName, string accountKey)
        {
            // An account key that is not valid base64 throws FormatException here, before any
            // header is touched.
            byte[] decodedKey = Convert.FromBase64String(accountKey);

            string canonicalizedString = CanonicalizeHttpRequest(requestMessage, accountName);
            string base64string = ComputeHmac256(decodedKey, canonicalizedString);

            // For account "acct" the header reads "SharedKey acct:<base64 HMAC>"; setting
            // Authorization replaces any earlier value, so signing twice keeps only the last
            // signature.
            requestMessage.Headers.Authorization = new AuthenticationHeaderValue("SharedKey", string.Format(
                                                    CultureInfo.InvariantCulture,
                                                    "{0}:{1}",
                                                    accountName,
                                                    base64string));
        }

        private static string CanonicalizeHttpRequest(this HttpRequestMessage request, string accountName)
        {
            // The method, e.g. "GET", is the first element and has no leading delimiter; every
            // later element adds '\n' first, so an empty value still keeps its line.
            CanonicalizedString canonicalizedString = new CanonicalizedString(request.Method.Method, 200);

            if (request.Content != null)
            {
                canonicalizedString.AppendCanonicalizedElement(request.Content.Headers.ContentMD5 == null ? "" :
                    Convert.ToBase64String(request.Content.Headers.ContentMD5));
                canonicalizedString.AppendCanonicalizedElement(request.Content.Headers.ContentType == null ? "" :
                    request.Content.Headers.ContentType.ToString());
            }
            else
            {
                // With no content, both MD5 and Content-Type are empty because appending null adds
                // nothing after the delimiter, so a GET begins "GET\n\n\n" followed by the date.
                canonicalizedString.AppendCanonicalizedElement(null);
                canonicalizedString.AppendCanonicalizedElement(null);
            }

            // Sign fails here with NullReferenceException when x-ms-date was never added; only the
            // first value of the header is used.
            if (!request.Headers.Contains("x-ms-date"))
            {
                throw new NullReferenceException("x-ms-date header must be present before canonicalizing the HTTP request");
            }

            string msDateHeader = request.Headers.GetValues("x-ms-date").First().Trim();
            canonicalizedString.AppendCanonicalizedElement(msDateHeader);

            // Passing true keeps only a comp query parameter: for account acct, path /tbl() with
            // query ?comp=list&x=1 becomes "/acct/tbl()?comp=list".
            string canonicalizedResource = request.RequestUri.GetCanonicalizedResourceString(accountName, true);
            canonicalizedString.AppendCanonicalizedElement(canonicalizedResource);

            return canonicalizedString.ToString();
        }

        private static string ComputeHmac256(this byte[] key, string message)
        {
            using (var hmac = new HMACSHA256(key))
            {
                byte[] byteArray = Encoding.UTF8.GetBytes(message);
                return Convert.ToBase64String(hmac.ComputeHash(byteArray));
            }
        }

        private static string GetCanonicalizedResourceString(this Uri uri, string accountName, bool isSharedKeyLiteOrTableService = false)
        {
            StringBuilder str = new StringBuilder(100);

            str.Append('/');
            str.Append(accountName);

            str.Append(GetAbsolutePathWithoutSecondarySuffix(uri, accountName));

            IDictionary<string, string> queryParameters = ParseQueryString(uri.Query);

            // In this form every query parameter is written as "\nname:value", with names
            // lowercased and sorted case-insensitively and repeated parameters already joined by
            // commas.
            if (!isSharedKeyLiteOrTableService)
            {
                List<string> queryParameterNames = new List<string>(queryParameters.Keys);
                queryParameterNames.Sort(StringComparer.OrdinalIgnoreCase);

                foreach (string queryParameterName in queryParameterNames)
                {
                    str.Append('\n');
                    str.Append(queryParameterName.ToLowerInvariant());
                    str.Append(':');
                    str.Append(queryParameters[queryParameterName]);
                }
            }
            else
            {
                string queryParamComp;
                if (queryParameters.TryGetValue("comp", out queryParamComp))
                {
                    str.Append("?comp=");
                    str.Append(queryParamComp);
                }
            }

            return str.ToString();
        }

        private static string GetAbsolutePathWithoutSecondarySuffix(this Uri uri, string accountName)
        {
            string path = uri.AbsolutePath;

            string secondarySuffix = accountName + "-secondary";
            var index = path.IndexOf(secondarySuffix, StringComparison.OrdinalIgnoreCase);
            // Only a match right after the leading '/' counts, e.g. "/acct-secondary/tbl" becomes
            // "/acct/tbl". The match ignores case, and the rest of the path keeps the casing found
            // in the URI.
            if (index == 1)
            {
                // Account name is case-insensitive
                // Strip the -secondary suffix from the absolutepath while constructing the CanonicalizedResource
                index += accountName.Length;
                path = path.Remove(index, "-secondary".Length);
            }

            return path;
        }

        private static IDictionary<string, string> ParseQueryString(string query)
        {
            var queryParameters = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(query))
            {
                // Nothing to do, just return an empty dictionary
                return queryParameters;
            }

            if (query.StartsWith("?", StringComparison.Ordinal))
            {
                if (query.Length == 1)
                {
                    // Again, nothing to do, return an empty dictionary
                    return queryParameters;
                }

                query = query.Substring(1);
            }

            // Keys and values are unescaped. An item without '=' is stored under the empty key,
            // and repeated keys are joined with commas, so "a=1&a=2&b" gives a = "1,2" and "" =
            // "b".
            string[] items = query.Split('&');
            foreach (var item in items)
            {
                string key;
                string value;
                int idx = item.IndexOf("=", StringComparison.Ordinal);
                if (idx < 0)
                {
                    key = string.Empty;
                    value = Uri.UnescapeDataString(item);
                }
                else
                {
                    key = Uri.UnescapeDataString(item.Substring(0, idx));
                    value = Uri.UnescapeDataString(item.Substring(idx + 1));
                }

                string prevValue;
                if (queryParameters.TryGetValue(key, out prevValue))
                {
                    queryParameters[key] = prevValue + "," + value;
                }
                else
                {
                    queryParameters[key] = value;
                }
            }

            return queryParameters;
        }

        /// <summary>
        /// Accumulates the string to sign: the initial element, then each appended element preceded
        /// by a newline.
        /// </summary>
        private class CanonicalizedString
        {
            private const int DefaultCapacity = 300;
            private const char ElementDelimiter = '\n';

            private readonly StringBuilder canonicalizedString;

            public CanonicalizedString(string initialElement) : this(initialElement, DefaultCapacity)
            {
            }

            public CanonicalizedString(string initialElement, int capacity)
            {
                this.canonicalizedString = new StringBuilder(initialElement, capacity);
            }

            public void AppendCanonicalizedElement(string element)
            {
                this.canonicalizedString.Append(ElementDelimiter);
                this.canonicalizedString.Append(element);
            }

            public override string ToString()
            {
                return this.canonicalizedString.ToString();
            }
        }
    }
}
