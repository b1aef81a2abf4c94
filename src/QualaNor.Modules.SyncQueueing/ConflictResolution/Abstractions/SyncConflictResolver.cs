/*
 * Base for per-entity-type conflict resolvers: ResolveConflict runs the subclass's Resolve while
 * watching the context's change tracker and reports whether any entity became added, modified or
 * deleted during it.
 */
using System;
using System.Data.Common;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using QualaNor.Core.Database;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;

namespace QualaNor.Modules.SyncQueueing.ConflictResolution.Abstractions
{
public abstract class SyncConflictResolver
{
public abstract Type EntityClrType { get; }

public bool ResolveConflict(CoreDbContext dbContext, SyncChangePayload clientChangePayload, SyncChangePayload hostChangePayload)
{
var changeOccurred = false;

try
{
dbContext.ChangeTracker.Tracked += OnTracked;
dbContext.ChangeTracker.StateChanged += OnStateChanged;

Resolve(dbContext, clientChangePayload, hostChangePayload);
}
finally
{
// Removed in finally so the handlers never outlive the call; if Resolve throws, the exception
// propagates and no result is returned.
dbContext.ChangeTracker.Tracked -= OnTracked;
dbContext.ChangeTracker.StateChanged -= OnStateChanged;
}

return changeOccurred;

void OnTracked(object sender, EntityTrackedEventArgs e)
{
// Entities loaded by a query are only read, so they do not count as a change.
if (e.FromQuery)
{
return;
}

if (e.Entry.State == EntityState.Modified || e.Entry.State == EntityState.Added || e.Entry.State == EntityState.Deleted)
{
changeOccurred = true;
}
}

void OnStateChanged(object sender, EntityStateChangedEventArgs e)
{
if (e.NewState == EntityState.Modified || e.NewState == EntityState.Added || e.NewState == EntityState.Deleted)
{
changeOccurred = true;
}
}
}

protected abstract void Resolve(CoreDbContext dbContext, SyncChangePayload clientChangePayload, SyncChangePayload hostChangePayload);
}
}
