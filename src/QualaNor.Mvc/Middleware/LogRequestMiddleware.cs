/*
 * Times each request through the rest of the pipeline and then logs it at one of three levels: a
 * warning when it took five seconds or more, a warning when the response is a 404, and a trace
 * entry otherwise. The stopwatch is read only after the downstream call returns, so the time
 * covers all later middleware and the endpoint.
 */
using System.Diagnostics;
using System.Net;
using Sylenix.Logging;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace QualaNor.Mvc.Middleware;

public class LogRequestMiddleware
{
	private readonly RequestDelegate _next;

	/// <summary>
	/// These paths are exempt from the slow-request warning. The check compares the whole path
	/// string, so only these exact paths are exempt.
	/// </summary>
	private static readonly IReadOnlyCollection<string> LONG_RUNNING_REQUEST_PATHS = new string[9] { "/SettingsHub", "/CollectionChangedHub", "/ConcurrentLicenceHub", "/RealTimeHub", "/SyncClientStatusHub", "/DbSyncHub", "/SyncQueueHub", "/DbSetUpdatedHub", "/LabelPrinters/ws" };

	private static ILogger log
	{
		get
		{
			return LogHelper.GetLogger<LogRequestMiddleware>();
		}
	}

	public LogRequestMiddleware(RequestDelegate next)
	{
		_next = next;
	}

	public async Task Invoke(HttpContext context)
	{
		Stopwatch stopwatch = Stopwatch.StartNew();
		await _next.Invoke(context).ConfigureAwait(continueOnCapturedContext: false);
		// Example: a request to /Orders that finishes after 6.2 s logs a warning with "6.20
		// seconds". An exempt path that takes as long falls through to the 404 check and otherwise
		// to the trace entry.
		if (stopwatch.Elapsed >= TimeSpan.FromSeconds(5.0) && !LONG_RUNNING_REQUEST_PATHS.Contains(context.Request.Path.ToString()))
		{
			log.Warn(delegate(ILoggerExtensions.LogDelegate m)
			{
				m("'{0}' took {1:0.00} seconds to complete. (statusCode: {2} - {3})", context.Request.Path, stopwatch.Elapsed.TotalSeconds, context.Response.StatusCode, (HttpStatusCode)context.Response.StatusCode);
			});
		}
		else if (context.Response.StatusCode == 404)
		{
			log.Warn(delegate(ILoggerExtensions.LogDelegate m)
			{
				m("404: '{0}' could not be found. (method: {1})", context.Request.Path, context.Request.Method);
			});
		}
		else
		{
			log.Trace(delegate(ILoggerExtensions.LogDelegate m)
			{
				m("'{0}' took {1:0.00}ms to complete. (statusCode: {2} - {3})", context.Request.Path, stopwatch.Elapsed.TotalMilliseconds, context.Response.StatusCode, (HttpStatusCode)context.Response.StatusCode);
			});
		}
	}
}
