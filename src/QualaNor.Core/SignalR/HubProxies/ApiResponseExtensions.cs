/*
 * Turns an unsuccessful ApiResponse into an exception so hub calls can be chained without checking
 * Successful. The Task overloads await the call, then pass the result to the synchronous check.
 */
using Sylenix.CS.Universal.Classes;
using System;
using System.Threading.Tasks;

namespace QualaNor.Core.SignalR.HubProxies;
public static class ApiResponseExtensions
{
	public static async Task<ApiResponse<T>> ThrowOnFailure<T>(this Task<ApiResponse<T>> task)
	{
		var result = await task.ConfigureAwait(false);
		return result.ThrowOnFailure();
	}

	public static async Task<ApiResponse> ThrowOnFailure(this Task<ApiResponse> task)
	{
		var result = await task.ConfigureAwait(false);
		return result.ThrowOnFailure();
	}

	public static ApiResponse<T> ThrowOnFailure<T>(this ApiResponse<T> apiResponse)
	{
		if (!apiResponse.Successful)
		{
			// Only Message goes into the exception, and Data is not read.
			throw new Exception(apiResponse.Message);
		}

		return apiResponse;
	}
}
