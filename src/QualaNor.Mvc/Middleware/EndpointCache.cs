using Sylenix.CS.Universal.Concurrency;
using Sylenix.Observable.EventArguments;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Endpoints;

namespace QualaNor.Mvc.Middleware;

public interface IEndpointCache
{
    /// <summary>
    /// The enabled HTTP endpoints of the domain.
    /// </summary>
    IReadOnlyCollection<HttpEndpoint> GetEnabledEndpoints(Guid domainId);
}

/// <summary>
/// Keeps the enabled HTTP endpoints of each domain in memory, so sensor requests do not query the
/// database each time. Saving any HTTP endpoint empties the cache.
/// </summary>
public sealed class EndpointCache : IEndpointCache, IDisposable
{
    private readonly ThreadSafeDictionary<Guid, IReadOnlyCollection<HttpEndpoint>> enabledEndpoints = [];

    public EndpointCache()
    {
        Sylenix.Observable.ObservableDbTracker.SavedChanges += ObservableDbTracker_SavedChanges;
    }

    public IReadOnlyCollection<HttpEndpoint> GetEnabledEndpoints(Guid domainId)
    {
        if (enabledEndpoints.TryGetValue(domainId, out var endpoints))
        {
            return endpoints;
        }

        using (var db = new CoreDbContext(AuthContext.GetFullDomainAccess(domainId)))
        {
            endpoints = db.InboundEndpoints.OfType<HttpEndpoint>().Where(m => m.IsEnabled).ToArray();
        }

        enabledEndpoints[domainId] = endpoints;
        return endpoints;
    }

    public void Dispose()
    {
        Sylenix.Observable.ObservableDbTracker.SavedChanges -= ObservableDbTracker_SavedChanges;
    }

    private void ObservableDbTracker_SavedChanges(object sender, SavedChangesEventArgs e)
    {
        if (e.AllChangedEntities.Any(m => m is HttpEndpoint))
        {
            enabledEndpoints.Clear();
        }
    }
}
