/*
 * Abstracts calls to a media server: reading server and per-feed status, registering feeds, and
 * listing or unregistering paths. Callers must dispose each instance.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Video;

namespace QualaNor.Modules.Video.Models;

public interface IMediaServerApi : IDisposable
{
    Task<PathStatus> GetLiveFeedStatus(LiveFeed liveFeed, CancellationToken cancellationToken);
    Task<MediaServerStatus> GetStatusAsync(CancellationToken cancellationToken);
    Task<bool> RegisterLiveFeed(LiveFeed liveFeed, CancellationToken cancellationToken);
    Task<IReadOnlyCollection<string>> GetRegisteredPaths(CancellationToken cancellationToken);
    /// <summary>
    /// Unregistering takes a path string, so paths from GetRegisteredPaths can be passed straight
    /// in.
    /// </summary>
    Task UnregisterLiveFeed(string path, CancellationToken cancellationToken);
}
