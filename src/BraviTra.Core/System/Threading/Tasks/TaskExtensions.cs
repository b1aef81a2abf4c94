/*
 * Unwraps a task of ApiResponse into its data, throwing when the response is null or not
 * successful.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using BraviTra.Core.Resources;

namespace System.Threading.Tasks
{
    public static class TaskExtensions
    {
        public static async Task<T> GetResult<T>(this Task<ApiResponse<T>> task)
        {
            // ConfigureAwait(false) lets the rest of the method run without returning to the
            // caller's captured context.
            var response = await task.ConfigureAwait(false);
            if (response == null)
                throw new NullReferenceException(LocalizedText.QualaNorClient_Exception_GetResultsFailed);

            // The response's message becomes the exception text; a successful response returns its
            // data even if that is null.
            if (!response.Successful)
                throw new HttpRequestException(response.Message);

            return response.Data;
        }
    }
}
