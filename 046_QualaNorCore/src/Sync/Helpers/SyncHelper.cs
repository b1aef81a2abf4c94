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

    public Task RunSync(ISyncConfig syncConfig, CancellationToken cancellationToken)
        => new DbSyncClientSession(syncConfig).Run(cancellationToken);
}
