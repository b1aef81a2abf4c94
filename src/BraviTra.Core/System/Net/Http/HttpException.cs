/*
 * An HttpRequestException that also carries the status code and headers of the response that
 * caused it.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace System.Net.Http
{
    public class HttpException : HttpRequestException
    {
        /// <summary>
        /// The response must not be null, because its status code and headers are read here.
        /// </summary>
        public HttpException(string message, HttpResponseMessage httpResponseMessage) : base(message)
        {
            StatusCode = httpResponseMessage.StatusCode;
            Headers = httpResponseMessage.Headers;
        }

        /// <summary>
        /// This hides the base StatusCode, so code that sees the object only as
        /// HttpRequestException reads the base property instead.
        /// </summary>
        public new HttpStatusCode StatusCode { get; }

        public HttpResponseHeaders Headers { get; }
    }
}
