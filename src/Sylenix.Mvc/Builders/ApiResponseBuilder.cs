/*
 * Four Create overloads cover synchronous and asynchronous work, with or without a result. Each
 * builds an empty response, runs the delegate, and sets Successful only after the delegate
 * returns. An exception skips that step and goes to Fail, which logs the message and passes the
 * exception to the response's OnException.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Sylenix.CS.Universal.Classes;
using Sylenix.Logging;

namespace Sylenix.Mvc.Builders
{
    /// <summary>
    /// Runs a controller action's work and wraps its outcome in an <see cref="ApiResponse"/>: the
    /// returned value becomes Data with Successful set, a thrown exception becomes a failed response
    /// carrying its message, so the client always receives the same shape.
    /// </summary>
    public static class ApiResponseBuilder
    {
        /// <summary>
        /// A property rather than a field, so GetLogger is called on each failure instead of once.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger(typeof(ApiResponseBuilder));

        public static ApiResponse Create(Action action)
        {
            var response = new ApiResponse();
            try
            {
                action();
                response.Successful = true;
            }
            catch (Exception ex)
            {
                Fail(response, ex);
            }
            return response;
        }

        public static ApiResponse<T> Create<T>(Func<T> func)
        {
            var response = new ApiResponse<T>();
            try
            {
                // Data is set only when func returns, so a failed response carries no result from
                // it.
                response.Data = func();
                response.Successful = true;
            }
            catch (Exception ex)
            {
                Fail(response, ex);
            }
            return response;
        }

        public static async Task<ApiResponse> Create(Func<Task> func)
        {
            var response = new ApiResponse();
            try
            {
                // func is called inside the try, so an exception thrown before it returns a task
                // is caught the same way as a faulted task; ConfigureAwait(false) resumes without
                // the captured context.
                await func().ConfigureAwait(false);
                response.Successful = true;
            }
            catch (Exception ex)
            {
                Fail(response, ex);
            }
            return response;
        }

        public static async Task<ApiResponse<T>> Create<T>(Func<Task<T>> func)
        {
            var response = new ApiResponse<T>();
            try
            {
                response.Data = await func().ConfigureAwait(false);
                response.Successful = true;
            }
            catch (Exception ex)
            {
                Fail(response, ex);
            }
            return response;
        }

        private static void Fail<T>(ApiResponse<T> response, Exception ex)
        {
            // Logs the message as text and also attaches the exception object itself.
            log.Error(m => m("The request failed: {0}", ex.Message), ex);
            response.OnException(ex);
        }
    }
}
