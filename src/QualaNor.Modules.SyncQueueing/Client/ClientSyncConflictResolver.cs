/*
 * Merges a host change with a conflicting client change for one entity and records the conflict.
 * The host entry's entity type picks a resolver from the factory, and the resolver edits the given
 * context. An unresolved SyncConflict is added only if the resolver changed a tracked entity, and
 * nothing is saved here.
 */
using System;
using Sylenix.Mvc.Antipattern;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.ConflictResolution;
using QualaNor.Modules.SyncQueueing.Extensions;
using QualaNor.Modules.SyncQueueing.Messages;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Client
{
/// <summary>
/// Facilitates client property merging when conflicts are encountered
/// </summary>
public class ClientSyncConflictResolver : ISyncConflictResolver
{
/// <summary>
/// Taken from the service locator at construction; GetService returns null if no factory is
/// registered.
/// </summary>
public ISyncConflictResolverFactory syncConflictResolverFactory;

public ClientSyncConflictResolver()
{
syncConflictResolverFactory = CallContextServiceLocator.Locator.ServiceProvider.GetService<ISyncConflictResolverFactory>();
}

public void ResolveConflict(SyncChangePayload hostChangePayload, CoreDbContext dbContext, ClientSyncChangePayload clientChangePayload)
{
ArgumentNullException.ThrowIfNull(hostChangePayload, nameof(hostChangePayload));
ArgumentNullException.ThrowIfNull(dbContext, nameof(dbContext));
ArgumentNullException.ThrowIfNull(clientChangePayload, nameof(clientChangePayload));

var entityType = dbContext.Model.FindEntityType(hostChangePayload.ChangeEntry);

var syncConflictResolver = syncConflictResolverFactory.CreateResolverFor(entityType.ClrType);

// The resolver takes the client payload before the host payload, the reverse of this method's
// parameter order.
var changeOccurred = syncConflictResolver.ResolveConflict(dbContext, clientChangePayload, hostChangePayload);

// Only add sync conflict entry if an entity change actually occurred
if (changeOccurred)
{
var conflictEntry = new SyncConflict()
{
Status = SyncConflictStatus.Unresolved,
HostEntityId = hostChangePayload.ChangeEntry.EntityId,
ClientEntityId = clientChangePayload.ChangeEntry.EntityId,
HostChangeType = hostChangePayload.ChangeEntry.ChangeType,
ClientChangeType = clientChangePayload.ChangeEntry.ChangeType,
EntityClrTypeFullName = hostChangePayload.ChangeEntry.EntityClrTypeFullName,
EntityTypeName = hostChangePayload.ChangeEntry.EntityTypeName
};

// Only staged on the context; the caller's save persists it.
dbContext.SyncConflicts.Add(conflictEntry);
}
}
}
}
