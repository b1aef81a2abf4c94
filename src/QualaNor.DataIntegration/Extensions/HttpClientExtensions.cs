/*
 * Adds POST helpers to HttpClient that accept either an object or ready-made HttpContent. The
 * object overloads encode the object as a form through JsonUrlEncodedContent and hand it to the
 * HttpContent overloads. The typed overload gets the body from the string overload and
 * deserializes it with Newtonsoft.Json. Every path ends in the string overload, which sends the
 * request, requires a success status and returns the body text.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using QualaNor.DataIntegration.Net;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.DataIntegration.Extensions
{
    public static class HttpClientExtensions
    {
		/// <summary>
		/// This is a property, so each log call fetches the logger from LogHelper again instead of
		/// keeping one.
		/// </summary>
		private static ILogger log => LogHelper.GetLogger( typeof( HttpClientExtensions ) );


        public static Task<T> Post<T>(this HttpClient httpClient, Uri requestUri, object requestModel, CancellationToken cancellationToken)
        {
            var postContent = new JsonUrlEncodedContent(requestModel);
            return Post<T>(httpClient, requestUri, postContent, cancellationToken);
        }

        public static Task<string> Post(this HttpClient httpClient, Uri requestUri, object requestModel, CancellationToken cancellationToken)
        {
            var postContent = new JsonUrlEncodedContent(requestModel);
            return Post(httpClient, requestUri, postContent, cancellationToken);
        }

        public static async Task<T> Post<T>(this HttpClient httpClient, Uri requestUri, HttpContent content, CancellationToken cancellationToken)
        {
            string body = await Post(httpClient, requestUri, content, cancellationToken).ConfigureAwait(false);
            // A body that is not valid JSON for T throws from Newtonsoft.Json here. By then the
            // response has already been read and disposed.
            T responseModel = JsonConvert.DeserializeObject<T>(body);

            return responseModel;
        }

        public static async Task<string> Post(this HttpClient httpClient, Uri requestUri, HttpContent content, CancellationToken cancellationToken)
        {
            string body = null;
            log.Trace( m => m( "Posting content to '{0}'...", requestUri ) );

            // The content is disposed when this block ends, even after a failure, so callers
            // cannot reuse the HttpContent they pass in.
            using ( content )
            {
                using ( var httpResponse = await httpClient.PostAsync(requestUri, content, cancellationToken).ConfigureAwait(false) )
                {
                    // A non-success status throws HttpRequestException before the body is read, so
                    // error response bodies never reach the caller.
                    httpResponse.EnsureSuccessStatusCode();
                    body = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
            }

            log.Trace( m => m( "Finished posting content to '{0}'.", requestUri ) );
            return body;
        }
	}
}
