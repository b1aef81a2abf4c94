/*
 * Reports to the host how many changes wait in the outbound queue and how many sync failures are
 * not resolved. Statistics are sent on demand and also after any save seen through a static
 * tracker event that touches an outbound change entry or a sync failure.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Interfaces;
using QualaNor.Modules.SyncQueueing.Messages;
using QualaNor.Modules.SyncQueueing.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Client
{
public class ClientStatisticsSender : IDisposable
{
private readonly ISignalRSyncClientService clientService;
private readonly ISyncConfig syncConfig;

private static ILogger log => LogHelper.GetLogger<ClientStatisticsSender>();


public ClientStatisticsSender(ISignalRSyncClientService clientService, ISyncConfig syncConfig)
{
this.clientService = clientService;
this.syncConfig = syncConfig;

// The handler stays on the static event until Dispose, which keeps this instance reachable and
// reacting to saves.
Sylenix.Observable.EntityFramework.EfObservableDbTracker.SavedChanges += EfObservableDbTracker_SavedChanges;
}

public void Dispose()
{
Sylenix.Observable.EntityFramework.EfObservableDbTracker.SavedChanges -= EfObservableDbTracker_SavedChanges;
}

public async Task SendStatistics(CancellationToken cancellationToken)
{
// Counts come from a fresh context with full access to the configured domain, not from the context
// that saved.
using var dbContext = new CoreDbContext(AuthContext.GetFullDomainAccess(syncConfig.DomainId));

var clientStatistics = new ClientStatistics()
{
PendingChangeCount = dbContext.SyncClientOutboundQueue.Count(),
UnresolvedFailureCount = dbContext.SyncEntryFailures.Count(m => m.State != SyncEntryFailureState.Resolved),
};

await clientService.SendClientStatistics(clientStatistics, cancellationToken).ConfigureAwait(false);
}

/// <summary>
/// Async void gives the caller nothing to observe, so every exception is caught and logged here.
/// </summary>
private async void EfObservableDbTracker_SavedChanges(object sender, Sylenix.Observable.EventArguments.SavedChangesEventArgs e)
{
try
{
var changedEntries = e.AllChangedEntities;

if (changedEntries.OfType<OutboundClientChangeEntry>().Any() || changedEntries.OfType<SyncEntryFailure>().Any())
{
await SendStatistics(CancellationToken.None).ConfigureAwait(false);
}
}
catch (Exception er)
{
log.Error("An error occurred when sending client statistics to the host.", er);
}
}
}
}
