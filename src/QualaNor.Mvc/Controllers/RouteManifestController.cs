/*
 * Serves the route manifest as JSON at /diagnostics/routes. It does so only when the diagnostics
 * options enable it and the request counts as local; otherwise the endpoint answers 404.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using QualaNor.Mvc.Models;
using QualaNor.Mvc.Services;

namespace QualaNor.Mvc.Controllers
{
    [ApiController]
    [AllowAnonymous]
    [Produces("application/json")]
    public class RouteManifestController : Controller
    {
        private readonly DiagnosticsOptions diagnosticsOptions;
        private readonly IRouteManifestService routeManifestService;

        public RouteManifestController(
            IRouteManifestService routeManifestService,
            IOptions<DiagnosticsOptions> diagnosticsOptions)
        {
            this.routeManifestService = routeManifestService;
            // Falls back to a default DiagnosticsOptions when no options or no value is supplied,
            // so Get never dereferences null.
            this.diagnosticsOptions = diagnosticsOptions?.Value ?? new DiagnosticsOptions();
        }

        [HttpGet("/diagnostics/routes")]
        public IActionResult Get()
        {
            if (!diagnosticsOptions.ExposeRouteManifest || !LicenseController.IsLocal(Request))
            {
                // NotFound rather than a forbidden status makes the endpoint look absent, even
                // though the action admits anonymous callers.
                return NotFound();
            }

            var manifest = routeManifestService.GetManifest();
            return new JsonResult(manifest);
        }
    }
}
