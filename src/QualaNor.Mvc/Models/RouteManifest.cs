/*
 * Describes an application's endpoints as a versioned snapshot with a generation time,
 * application, environment and endpoint list, and each endpoint records its route patterns, kind,
 * HTTP methods, controller, action, area, module and authorization flags.
 */
namespace QualaNor.Mvc.Models;

public class RouteManifest
{
    public int Version { get; set; } = 1;

    public DateTimeOffset GeneratedAtUtc { get; set; }

    public string? Application { get; set; }

    public string? Environment { get; set; }

    /// <summary>
    /// Endpoints has no default and stays null until it is assigned.
    /// </summary>
    public IReadOnlyCollection<RouteManifestEndpoint> Endpoints { get; set; }
}

public class RouteManifestEndpoint
{
    public string? RoutePattern { get; set; }

    public string? RawRoutePattern { get; set; }

    public string? Kind { get; set; }

    public string? Source { get; set; }

    public string? DisplayName { get; set; }

    public IReadOnlyCollection<string> HttpMethods { get; set; }

    public string? Controller { get; set; }

    public string? Action { get; set; }

    public string? Area { get; set; }

    public string? Module { get; set; }

    public bool AllowsAnonymous { get; set; }

    public bool HasAuthorizeMetadata { get; set; }

    public bool IsPageCandidate { get; set; }
}
