/*
 * Hands out the route manifest through one parameterless call.
 */
using QualaNor.Mvc.Models;

namespace QualaNor.Mvc.Services;

public interface IRouteManifestService
{
    RouteManifest GetManifest();
}
