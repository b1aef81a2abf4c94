/*
 * Produces a snapshot of the application's routable endpoints, with each one classified and
 * annotated from ASP.NET Core endpoint metadata. GetManifest reads endpoints from every registered
 * data source, keeps the route endpoints that take part in matching, and maps each one through
 * CreateEndpoint. CreateEndpoint fills controller, action and area tokens into a concrete pattern,
 * infers the kind, finds the owning module and flags MVC pages that accept GET. The module is
 * found first by matching the first path segment against module names, then through the namespace
 * map built once in the constructor. The result is sorted by pattern and display name and stamped
 * with the host's application name, environment and the current UTC time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Hosting;
using QualaNor.Modules;
using QualaNor.Mvc.Models;


namespace QualaNor.Mvc.Services {

    /// <summary>
    /// Defines an explicit route-manifest classification for endpoints that cannot be inferred reliably.
    /// </summary>
    public sealed class RouteManifestEndpointMetadata {
        /// <summary>
        /// Initializes a new instance of the <see cref="RouteManifestEndpointMetadata"/> class.
        /// </summary>
        public RouteManifestEndpointMetadata(string kind) {
            // A null kind throws here. An empty or whitespace kind is accepted, but
            // GetEndpointKind ignores it and infers the kind instead.
            Kind = kind ?? throw new ArgumentNullException(nameof(kind));
        }
        /// <summary>
        /// The route-manifest classification.
        /// </summary>
        public string Kind { get; }
    }
    /// <summary>
    /// Builds a runtime route manifest from ASP.NET Core endpoint metadata.
    /// </summary>
    public class RouteManifestService : IRouteManifestService {
        private readonly IReadOnlyCollection<EndpointDataSource> endpointDataSources;
        private readonly IReadOnlyCollection<IModuleRegistration> modules;
        private readonly IHostEnvironment hostEnvironment;
        /// <summary>
        /// Maps the namespace of each module's type to that module's name; when several modules
        /// share a namespace, the name of the first one registered is kept.
        /// </summary>
        private readonly Dictionary<string, string> moduleNamesByNamespace;

        /// <summary>
        /// Initializes a new instance of the <see cref="RouteManifestService"/> class.
        /// </summary>
        public RouteManifestService(IEnumerable<EndpointDataSource> endpointDataSources, IEnumerable<IModuleRegistration> modules, IHostEnvironment hostEnvironment) {
            // The sequences are copied into arrays once, but each data source's Endpoints are read
            // again on every GetManifest call.
            this.endpointDataSources = endpointDataSources?.ToArray() ?? throw new ArgumentNullException(nameof(endpointDataSources));
            this.modules = modules?.ToArray() ?? throw new ArgumentNullException(nameof(modules));
            this.hostEnvironment = hostEnvironment ?? throw new ArgumentNullException(nameof(hostEnvironment));

            // The modules share one assembly here, so a module is told apart by its namespace.
            moduleNamesByNamespace = this.modules
                .GroupBy(m => m.GetType().Namespace)
                .ToDictionary(m => m.Key, m => m.First().ModuleInfo.Name);
        }

        /// <inheritdoc />
        public RouteManifest GetManifest() {
            var endpointDescriptors = endpointDataSources
                .SelectMany(m => m.Endpoints)
                .OfType<RouteEndpoint>()
                .Where(m => m.Metadata.GetMetadata<ISuppressMatchingMetadata>()?.SuppressMatching != true)
                .Select(CreateEndpoint)
                .OrderBy(m => m.RoutePattern, StringComparer.OrdinalIgnoreCase)
                .ThenBy(m => m.DisplayName, StringComparer.OrdinalIgnoreCase)
                .ToArray();

            return new RouteManifest {
                GeneratedAtUtc = DateTimeOffset.UtcNow,
                Application = hostEnvironment.ApplicationName,
                Environment = hostEnvironment.EnvironmentName,
                Endpoints = endpointDescriptors
            };
        }

        private RouteManifestEndpoint CreateEndpoint(RouteEndpoint routeEndpoint) {
            var actionDescriptor = routeEndpoint.Metadata.GetMetadata<ControllerActionDescriptor>();
            // RawText can be null for a pattern that was not parsed from text, and ToString
            // supplies a textual form in that case.
            var rawRoutePattern = routeEndpoint.RoutePattern.RawText ?? routeEndpoint.RoutePattern.ToString();
            var routePattern = ResolveRoutePattern(rawRoutePattern, actionDescriptor);
            var httpMethodMetadata = routeEndpoint.Metadata.GetMetadata<HttpMethodMetadata>();
            // Endpoints with no HTTP method metadata are reported as "ANY", which IsPageCandidate
            // treats as accepting GET.
            var httpMethods = httpMethodMetadata?.HttpMethods?.ToArray() ?? new[] { "ANY" };
            var allowsAnonymous = routeEndpoint.Metadata.GetMetadata<IAllowAnonymous>() != null;
            var hasAuthorizeMetadata = routeEndpoint.Metadata.GetOrderedMetadata<IAuthorizeData>().Any();
            var kind = GetEndpointKind(routeEndpoint, actionDescriptor, routePattern);

            // Source is "endpoint-routing+mvc" only when the endpoint carries a controller action
            // descriptor.
            return new RouteManifestEndpoint {
                RoutePattern = routePattern,
                RawRoutePattern = rawRoutePattern,
                Kind = kind,
                Source = actionDescriptor != null ? "endpoint-routing+mvc" : "endpoint-routing",
                DisplayName = routeEndpoint.DisplayName,
                HttpMethods = httpMethods,
                Controller = actionDescriptor?.ControllerName,
                Action = actionDescriptor?.ActionName,
                Area = GetRouteValue(actionDescriptor, "area"),
                Module = GetModuleName(actionDescriptor, routePattern),
                AllowsAnonymous = allowsAnonymous,
                HasAuthorizeMetadata = hasAuthorizeMetadata,
                IsPageCandidate = IsPageCandidate(kind, httpMethods, routePattern)
            };
        }

        private string ResolveRoutePattern(string rawRoutePattern, ControllerActionDescriptor actionDescriptor) {
            var pattern = rawRoutePattern ?? string.Empty;
            var controller = GetRouteValue(actionDescriptor, "controller");
            var action = GetRouteValue(actionDescriptor, "action");
            var area = GetRouteValue(actionDescriptor, "area");

            // Only exact tokens, in brace or bracket form, are replaced, and a token without a
            // route value stays as written. For example, "{controller}/{action}/{id?}" with
            // controller "Asset" and action "Index" becomes "Asset/Index/{id?}", and the step
            // below turns it into "/Asset/Index/{id?}".
            pattern = pattern
                .Replace("{controller}", controller ?? "{controller}", StringComparison.OrdinalIgnoreCase)
                .Replace("{action}", action ?? "{action}", StringComparison.OrdinalIgnoreCase)
                .Replace("{area}", area ?? "{area}", StringComparison.OrdinalIgnoreCase)
                .Replace("[controller]", controller ?? "[controller]", StringComparison.OrdinalIgnoreCase)
                .Replace("[action]", action ?? "[action]", StringComparison.OrdinalIgnoreCase)
                .Replace("[area]", area ?? "[area]", StringComparison.OrdinalIgnoreCase);

            // The leading slash is needed by the "/api/" prefix tests and the first-segment split
            // that work on this pattern later.
            if (!pattern.StartsWith("/")) {
                pattern = "/" + pattern;
            }

            return pattern;
        }

        private string GetRouteValue(ControllerActionDescriptor actionDescriptor, string key) {
            if (actionDescriptor?.RouteValues == null) {
                return null;
            }
            actionDescriptor.RouteValues.TryGetValue(key, out var value);
            // Blank values become null, so callers treat them as absent and ResolveRoutePattern
            // keeps the placeholder.
            return string.IsNullOrWhiteSpace(value) ? null : value;
        }

        private string GetEndpointKind(RouteEndpoint routeEndpoint, ControllerActionDescriptor actionDescriptor, string routePattern) {
            // Explicit metadata overrides every inference below.
            var explicitKind = routeEndpoint.Metadata.GetMetadata<RouteManifestEndpointMetadata>()?.Kind;
            if (!string.IsNullOrWhiteSpace(explicitKind)) {
                return explicitKind;
            }
            if (routeEndpoint.Metadata.GetMetadata<HubMetadata>() != null) {
                return "signalr";
            }
            if (actionDescriptor != null) {
                var controllerType = actionDescriptor.ControllerTypeInfo;
                // && binds tighter than ||, so the endpoint counts as API when its controller
                // derives from ControllerBase but not from Controller, when the controller carries
                // [ApiController] (inherited attributes included), or when the pattern starts with
                // "/api/".
                var isApiController = controllerType != null && typeof(ControllerBase).IsAssignableFrom(controllerType) && !typeof(Controller).IsAssignableFrom(controllerType)
                    || controllerType != null && controllerType.GetCustomAttributes(true).OfType<ApiControllerAttribute>().Any()
                    || routePattern.StartsWith("/api/", StringComparison.OrdinalIgnoreCase);

                if (!isApiController) {
                    return "mvc";
                }

                return "api";
            }
            // Any route endpoint that has no explicit kind, is not a hub and has no controller
            // action descriptor ends up here.
            return "other";
        }

        private string GetModuleName(ControllerActionDescriptor actionDescriptor, string routePattern) {
            // The first path segment is matched against module names, ignoring case, and it wins
            // over the controller's namespace. For example, "/Survey/SamplePoint" maps to a module
            // named "Survey" wherever its controller is defined.
            var firstSegment = routePattern.Trim('/').Split('/', StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
            if (!string.IsNullOrWhiteSpace(firstSegment)) {
                var module = modules.FirstOrDefault(m => string.Equals(m.ModuleInfo.Name, firstSegment, StringComparison.OrdinalIgnoreCase));
                if (module != null) {
                    return module.ModuleInfo.Name;
                }
            }
            // The module whose namespace holds the controller's, the nearest one winning
            // (QualaNor.Modules.IssueReturn.Enterprise.Controllers is IssueReturn.Enterprise's).
            var controllerNamespace = actionDescriptor?.ControllerTypeInfo?.Namespace + ".";
            // Of the matching namespaces, the longest one is the nearest and wins.
            return moduleNamesByNamespace
                .Where(m => controllerNamespace.StartsWith(m.Key + ".", StringComparison.Ordinal))
                .OrderByDescending(m => m.Key.Length).FirstOrDefault().Value;
        }

        private bool IsPageCandidate(string kind, IReadOnlyCollection<string> httpMethods, string routePattern) {
            // Only endpoints of kind "mvc" can be pages; "api", "signalr", "other" and explicit
            // kinds return false.
            if (!string.Equals(kind, "mvc", StringComparison.OrdinalIgnoreCase)) {
                return false;
            }
            var supportsGet = httpMethods.Any(m => string.Equals(m, "GET", StringComparison.OrdinalIgnoreCase) || string.Equals(m, "ANY", StringComparison.OrdinalIgnoreCase));
            if (!supportsGet) {
                return false;
            }
            // This check still matters for endpoints whose "mvc" kind came from explicit metadata,
            // because inferred kinds already classify "/api/" patterns as "api".
            return !routePattern.StartsWith("/api/", StringComparison.OrdinalIgnoreCase);
        }
    }
}
