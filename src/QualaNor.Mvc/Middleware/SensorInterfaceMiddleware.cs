/*
 * Serves sensor requests on paths that match an enabled HTTP endpoint of the current domain, and
 * passes every other request on unchanged. Each request gets its own service scope. The scope's
 * Domain selects the endpoint list from IEndpointCache, and the first path segment selects an
 * endpoint. The scope is then authenticated either by access token or by the endpoint itself. A
 * matched request is handled by SensorRequestHandler and never reaches the next middleware.
 * Unauthorized, auto-create-disabled and sensor-disabled exceptions become JSON error responses,
 * and other exceptions propagate.
 */
using Sylenix.CS.Universal.Classes;
using Newtonsoft.Json;
using QualaNor.Core.Classes;
using QualaNor.Core.Classes.Exceptions;
using QualaNor.Authentication.Extensions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Endpoints;
using QualaNor.Core.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace QualaNor.Mvc.Middleware;

public class SensorInterfaceMiddleware
{
	private readonly RequestDelegate _next;

	private readonly IServiceScopeFactory _serviceScopeFactory;

	private readonly IEndpointCache _endpointCache;

	public SensorInterfaceMiddleware(RequestDelegate next, IServiceScopeFactory serviceScopeFactory, IEndpointCache endpointCache)
	{
		_next = next;
		_serviceScopeFactory = serviceScopeFactory;
		_endpointCache = endpointCache;
	}

	public async Task Invoke(HttpContext context)
	{
		try
		{
			using (IServiceScope scope = _serviceScopeFactory.CreateScope())
			{
				QualaNor.Core.DbModels.Domain domain = scope.ServiceProvider.GetRequiredService<QualaNor.Core.DbModels.Domain>();
				// A missing Domain falls back to Guid.Empty for the cache lookup and token
				// validation.
				Guid domainID = domain?.ID ?? Guid.Empty;
				IReadOnlyCollection<HttpEndpoint> enabledEndpoints = _endpointCache.GetEnabledEndpoints(domainID);
				string[] parts = context.Request.Path.HasValue ? context.Request.Path.Value.Split('/') : null;
				string templateKeyName = parts?.ElementAtOrDefault(1);
				// Example: the path /acme/temp/17 splits to "", "acme", "temp", "17", so the key
				// is "acme". A template " /acme/ " trims to "acme/" and matches, while "acmeplus/"
				// does not, because the key is compared together with its trailing slash.
				HttpEndpoint httpEndpoint = enabledEndpoints.FirstOrDefault((HttpEndpoint m) => (m.Template.Trim().Trim('/') + "/").StartsWith(templateKeyName + "/"));
				if (httpEndpoint != null)
				{
					LoginOptions options = new LoginOptions
					{
						IsSessionEnabled = false
					};
					if (httpEndpoint.AuthenticationType == AuthenticationType.Token)
					{
						string token = context.Request.Headers.GetToken();
						using CoreDbContext db = new CoreDbContext(AuthContext.GetFullDomainAccess(domainID));
						// The token is validated through a separate CoreDbContext that has full
						// access to domainID's domain.
						AccessToken accessToken = db.ValidateToken(token);
						await scope.Authenticate(accessToken, options).ConfigureAwait(continueOnCapturedContext: false);
					}
					else
					{
						await scope.Authenticate(httpEndpoint, options).ConfigureAwait(continueOnCapturedContext: false);
					}
				}
				if (httpEndpoint != null)
				{
					SensorRequestHandler sensorRequestHandler = scope.ServiceProvider.GetRequiredService<SensorRequestHandler>();
					// Values fixed on the endpoint take precedence over path segments two and
					// three.
					string sensorTypeName = httpEndpoint.SensorType ?? parts?.ElementAtOrDefault(2);
					string serialNo = httpEndpoint.SerialNo ?? parts?.ElementAtOrDefault(3);
					// A GET only validates and executes the handler's result, and every other
					// method is treated as a data post.
					switch (context.Request.Method)
					{
					case "GET":
						await sensorRequestHandler.Get(context, sensorTypeName, serialNo, httpEndpoint).ExecuteResultAsync(new Microsoft.AspNetCore.Mvc.ActionContext { HttpContext = context }).ConfigureAwait(continueOnCapturedContext: false);
						break;
					default:
						await sensorRequestHandler.Post(context, sensorTypeName, serialNo, httpEndpoint, context.RequestAborted).ConfigureAwait(continueOnCapturedContext: false);
						break;
					}
					return;
				}
				await _next(context).ConfigureAwait(continueOnCapturedContext: false);
				return;
			}
		}
		catch (UnauthorizedAccessException unauthorizedException)
		{
			// The status and body are written only if nothing has been sent yet; otherwise the
			// request just ends. The service scope has already been disposed by the time this
			// runs.
			if (!context.Response.HasStarted)
			{
				context.Response.StatusCode = 401;
				await WriteResponse(context.Response, unauthorizedException).ConfigureAwait(continueOnCapturedContext: false);
			}
			return;
		}
		catch (AutoCreateDisabledException autoCreateException)
		{
			if (!context.Response.HasStarted)
			{
				context.Response.StatusCode = 404;
				await WriteResponse(context.Response, autoCreateException).ConfigureAwait(continueOnCapturedContext: false);
			}
			return;
		}
		catch (SensorDisabledException sensorDisabledException)
		{
			if (!context.Response.HasStarted)
			{
				context.Response.StatusCode = 500;
				await WriteResponse(context.Response, sensorDisabledException).ConfigureAwait(continueOnCapturedContext: false);
			}
			return;
		}
	}

	/// <summary>
	/// The message carries exception.Message unless includeStackTrace asks for the full ToString()
	/// output.
	/// </summary>
	private async Task WriteResponse(HttpResponse response, Exception exception, bool includeStackTrace = false)
	{
		ApiResponse apiResponse = new ApiResponse
		{
			Successful = false,
			Message = (includeStackTrace ? exception.ToString() : exception.Message)
		};
		string responseData = JsonConvert.SerializeObject(apiResponse);
		await response.WriteAsync(responseData).ConfigureAwait(continueOnCapturedContext: false);
	}
}
