/*
 * Sends an HTTP request up to three times, rebuilding it from a factory for each attempt and
 * waiting 10ms and then 100ms between failures. An attempt fails when the success predicate
 * returns false or when sending or the predicate throws. Failed responses are disposed, and the
 * third failure is rethrown wrapped in HttpRequestException. The one-argument overload treats any
 * non-2xx status as failure.
 */
namespace System.Net.Http
{
    using global::Sylenix.Logging;
    using Microsoft.Extensions.Logging;
    using System;
    using System.Threading.Tasks;

    public static class HttpClientExtensions
    {
        private const int MAX_ATTEMPTS = 3;
        private static ILogger log => LogHelper.GetLogger<HttpClient>();

        public static async Task<HttpResponseMessage> SendWithRetriesAsync(this HttpClient client, Func<HttpRequestMessage> requestFactory)
        {
            var response = await client.SendWithRetriesAsync(requestFactory, r => Task.FromResult(r.IsSuccessStatusCode));
            return response;
        }

        public static async Task<HttpResponseMessage> SendWithRetriesAsync(this HttpClient client, Func<HttpRequestMessage> requestFactory, Func<HttpResponseMessage, Task<bool>> isSuccessTask)
        {
            HttpResponseMessage result = null;
            var retryCount = 0;

            // result stays null until an attempt succeeds; the only other way out is the throw in
            // the catch, so the loop ends after at most three attempts.
            while (result == null)
            {
                HttpResponseMessage response = null;

                // A fresh request is built for each attempt because HttpClient will not send the
                // same HttpRequestMessage twice, and each request is disposed when its attempt
                // ends. A successful response is returned undisposed for the caller to own.
                // Exceptions thrown by the factory itself occur outside the try and are not
                // retried.
                using (var request = requestFactory())
                {
                    try
                    {
                        response = await client.SendAsync(request);
                        var isSuccess = await isSuccessTask(response);
                        if (!isSuccess)
                        {
                            var ex = new HttpRequestException(response.ReasonPhrase);
                            throw ex;
                        }

                        result = response;
                    }
                    catch (Exception ex)
                    {
                        response?.Dispose();

                        // Trace: failures 1 and 2 give thisAttempt 0 and 1, with delays of 10^1 =
                        // 10ms and 10^2 = 100ms. Failure 3 gives thisAttempt 2, which meets
                        // MAX_ATTEMPTS - 1, so it throws and logs retryCount 3 as the attempt
                        // count.
                        var thisAttempt = retryCount++;
                        if (thisAttempt >= MAX_ATTEMPTS - 1)
                        {
                            log.Error(m => m("An error occurred when sending an HTTP message to '{0}' after {1} attempts. This exception will be rethrown as the max attempts limit has been reached.", request.RequestUri, retryCount), ex);
                            throw new HttpRequestException($"An error occurred when sending an HTTP message to '{request.RequestUri}'. See inner exception for details.", ex);
                        }

                        var delay = TimeSpan.FromMilliseconds(Math.Pow(10, retryCount));
                        log.Warn(m => m("An error occurred when sending an HTTP message to '{0}'. Retrying in {1}ms...", request.RequestUri, delay.TotalMilliseconds), ex);
                        await Task.Delay(delay);
                    }
                }
            }

            return result;
        }
    }
}
