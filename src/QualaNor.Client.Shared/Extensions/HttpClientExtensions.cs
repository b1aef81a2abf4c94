/*
 * Posts content with HttpClient and returns the response body as a string, or as JSON deserialized
 * to T. The object overloads wrap the model in JsonUrlEncodedContent and hand it to the
 * HttpContent overloads, and the typed HttpContent overload awaits the string overload, which does
 * the actual send. Each send takes a number from a shared counter so that its SEND and RECV debug
 * lines can be paired, and it logs content length, status and elapsed milliseconds.
 */
using Sylenix;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Extensions;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using QualaNor.Client.Shared.Http;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Logging;

namespace QualaNor.Client.Shared.Extensions
{
    public static class HttpClientExtensions
    {
        /// <summary>
        /// Shared by all posts on all threads and raised with Interlocked.Increment, so concurrent
        /// sends get distinct numbers; the first send logs as 0001 through the D4 format.
        /// </summary>
        static long totalRequestCount = 0;

        /// <summary>
        /// The logger is fetched from LogHelper on every access rather than cached in a field.
        /// </summary>
        static ILogger log
        {
            get { return LogHelper.GetLogger(typeof(HttpClientExtensions)); }
        }

        public static Task<T> Post<T>(this HttpClient httpClient, Uri requestUri, object requestModel, CancellationToken cancellationToken)
        {
            var httpContent = new JsonUrlEncodedContent(requestModel);
            var result = httpClient.Post<T>(requestUri, httpContent, cancellationToken);
            return result;
        }

        public static Task<string> Post(this HttpClient httpClient, Uri requestUri, object requestModel, CancellationToken cancellationToken)
        {
            var httpContent = new JsonUrlEncodedContent(requestModel);
            var result = httpClient.Post(requestUri, httpContent, cancellationToken);
            return result;
        }

        public static async Task<T> Post<T>(this HttpClient httpClient, Uri requestUri, HttpContent content, CancellationToken cancellationToken)
        {
            var responseContent = await httpClient.Post(requestUri, content, cancellationToken);
            var result = JsonConvert.DeserializeObject<T>(responseContent);
            return result;
        }

        public static async Task<string> Post(this HttpClient httpClient, Uri requestUri, HttpContent content, CancellationToken cancellationToken)
        {
            string result = null;
            var requestCount = Interlocked.Increment(ref totalRequestCount);
            var requestLogFormat = "POST SEND {0:D4} {1}";
            // The third placeholder for the content length is appended only when there is content,
            // so a null body logs just the number and URI.
            if (content != null)
            {
                requestLogFormat += " | {2}";
            }

            log.Debug(m => m(requestLogFormat, requestCount, requestUri, (content?.Headers.ContentLength).ToFriendlyString()));

            var stopwatch = Stopwatch.StartNew();

            // The request content is disposed when the post finishes, so callers must not reuse an
            // HttpContent after passing it in.
            using (content)
            using (var httpResponse = await httpClient.PostAsync(requestUri, content, cancellationToken))
            {
                // A non-success status throws HttpRequestException before the body is read, so no
                // RECV line is logged for that request.
                httpResponse.EnsureSuccessStatusCode();
                result = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                var responseTime = stopwatch.Elapsed;
                var responseLogFormat = "POST RECV {0:D4} {1} | {2} ({3}) | {4:N2}ms | {5}";
                // At Trace level the body is appended as placeholder 6 on a new line; the doubled
                // braces in the interpolated string produce a literal {6}.
                if (log.IsEnabled(LogLevel.Trace))
                {
                    responseLogFormat += $"{Environment.NewLine}{{6}}";
                }

                log.Debug(m => m(responseLogFormat, requestCount, requestUri, (int)httpResponse.StatusCode, httpResponse.StatusCode.ToDisplayString(), responseTime.TotalMilliseconds, httpResponse.Content.Headers.ContentLength.ToFriendlyString(), result));
            }
            log.Trace(m => m("Finished posting content to '{0}'.", requestUri));

            return result;
        }
    }
}
