/*
 * Handles the two kinds of sensor request that SensorInterfaceMiddleware routes here. Get checks
 * that the provider can be found, and also the sensor when a serial number is given, then returns
 * a plain-text confirmation. Post feeds the request body to RootHandler.Process, decompressing it
 * first when it is gzip-encoded. Both resolve the provider name the same way, preferring the
 * endpoint's configured name over the request's content type.
 */
using System.Diagnostics;
using Sylenix.Logging;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Net.Http.Headers;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Endpoints;
using QualaNor.Core.Handlers;
using QualaNor.Providers;
using QualaNor.SensorTypes;
using QualaNor.Core.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace QualaNor.Mvc.Middleware;

public class SensorRequestHandler
{
	private readonly RootHandler rootHandler;

	private readonly IServiceProvider serviceProvider;

	private readonly ISensorTypeAccessor sensorTypeAccessor;

	private readonly IProviderAccessor providerAccessor;

	private static ILogger log
	{
		get
		{
			return LogHelper.GetLogger<SensorRequestHandler>();
		}
	}

	public SensorRequestHandler(RootHandler rootHandler, IServiceProvider serviceProvider, ISensorTypeAccessor sensorTypeAccessor, IProviderAccessor providerAccessor)
	{
		this.rootHandler = rootHandler;
		this.serviceProvider = serviceProvider;
		this.sensorTypeAccessor = sensorTypeAccessor;
		this.providerAccessor = providerAccessor;
	}

	[HttpGet]
	[ActionName("")]
	[Authorize]
	public IActionResult Get(HttpContext httpContext, string sensorTypeName, string serialNo, HttpEndpoint httpEndpoint)
	{
		string providerName = GetProviderName(httpContext.Request, httpEndpoint);
		SensorType sensorType = sensorTypeAccessor.FindByName(sensorTypeName);
		Provider provider = providerAccessor.FindByName(providerName);
		if (provider == null)
		{
			throw new InvalidOperationException(string.Format("Unable to find provider with name '{0}'.", providerName));
		}
		// An unknown sensor type fails only when a serial number is given, because the sensor
		// lookup is then skipped and the null result throws. Without a serial number the sensor
		// type is not checked.
		if (!string.IsNullOrEmpty(serialNo))
		{
			CoreDbContext coreDbContext = serviceProvider.GetRequiredService<CoreDbContext>();
			Sensor sensor = ((sensorType != null) ? coreDbContext.FindSensor(sensorType.ID, serialNo) : null);
			if (sensor == null)
			{
				throw new InvalidOperationException($"Sensor {sensorTypeName}/{serialNo} doesn't exist");
			}
		}
		string message = (string.IsNullOrEmpty(serialNo) ? "Validating sensor type for testing in a browser. OK" : "Validating sensor type and serial number for testing in a browser. OK");
		return new ContentResult
		{
			Content = message,
			ContentType = "text/plain"
		};
	}

	[HttpPost]
	[ActionName("")]
	public async Task<string> Post(HttpContext httpContext, string sensorTypeName, string serialNo, HttpEndpoint httpEndpoint, CancellationToken cancellationToken)
	{
		// The timer starts before the try so that both the success log and the failure log report
		// the time spent so far.
		Stopwatch timer = Stopwatch.StartNew();
		try
		{
			string providerName = GetProviderName(httpContext.Request, httpEndpoint);
			log.Trace(delegate(ILoggerExtensions.LogDelegate m)
			{
				m("Post received for {0}/{1}/{2}.", providerName, sensorTypeName, serialNo);
			});
			Stream stream = httpContext.Request.Body;
			log.Trace(delegate(ILoggerExtensions.LogDelegate m)
			{
				m("Request content has been read as stream for {0}/{1}/{2}.", providerName, sensorTypeName, serialNo);
			});
			// Decompression applies only when some Content-Encoding value is exactly "gzip".
			if (httpContext.Request.Headers.Any((KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> m) => m.Key == HeaderNames.ContentEncoding && m.Value.Contains("gzip")))
			{
				stream = new System.IO.Compression.GZipStream(stream, System.IO.Compression.CompressionMode.Decompress);
			}
			await rootHandler.Process(stream, httpEndpoint, serviceProvider, providerName, sensorTypeName, serialNo, 1, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			log.Trace(delegate(ILoggerExtensions.LogDelegate m)
			{
				m("Root handler has finished processing the provider result {0}/{1} ({2:0.00}ms).", sensorTypeName, serialNo, timer.Elapsed.TotalMilliseconds);
			});
		}
		catch (Exception)
		{
			// Logs the elapsed time and rethrows, so SensorInterfaceMiddleware can map known
			// exceptions to status codes.
			log.Trace(delegate(ILoggerExtensions.LogDelegate m)
			{
				m("Root handler faulted whilst processing the provider result {0}/{1} ({2:0.00}ms).", sensorTypeName, serialNo, timer.Elapsed.TotalMilliseconds);
			});
			throw;
		}
		// The returned string is null on success, and the middleware awaits the call without using
		// its value.
		return null;
	}

	private static string GetProviderName(HttpRequest httpRequest, HttpEndpoint httpEndpoint)
	{
		string providerName = httpEndpoint.ProviderName;
		if (string.IsNullOrEmpty(providerName))
		{
			// Without a configured provider name, the media type's subtype is used, so
			// "application/json; charset=utf-8" gives "json". A missing Content-Type header gives
			// null.
			string contentType = httpRequest.GetTypedHeaders()?.ContentType?.MediaType.ToString();
			providerName = contentType?.Split('/').LastOrDefault();
		}
		return providerName;
	}
}
