using QualaNor.Core.NewSyncConcept;
using QualaNor.Core.Sync.Interfaces;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Core.Sync.Helpers;

/// <summary>
/// Starts syncs of this client with its sync host.
/// </summary>
public class SyncHelper : ISyncHelper
{
    public static SyncHelper Current { get; } = new();

    /// <summary>
    /// A first sync is awaited; any other runs in the background.
    /// </summary>
    public Task InitiateSync(ISyncConfig syncConfig, bool isFirstRun = false)
        => new DbSyncClientSession(syncConfig).RunAsync(isFirstRun, CancellationToken.None);

    /// <summary>
    /// Runs off the caller's thread: a periodic sync starts when a domain is saved, which may be
    /// inside the saver's transaction.
    /// </summary>
    public Task RunSync(ISyncConfig syncConfig, CancellationToken cancellationToken)
        => Task.Run(() => new DbSyncClientSession(syncConfig).Run(cancellationToken));
}
