/*
 * Records failed sync operations as SyncEntryFailure rows and marks them resolved once a later
 * change for the same entity succeeds. OnError works out the direction from which payloads are
 * present, logs the failure and queues a new unresolved row. OnSuccess flips every matching row to
 * Resolved. Both methods only change the shared CoreDbContext and never call SaveChanges, so the
 * caller must save for anything to persist.
 */
using System;
using System.Linq;
using Sylenix;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Modules.SyncQueueing.Extensions;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Client.SyncFailure;

public class SyncFailureHandler : ISyncFailureHandler
{
    private readonly CoreDbContext db;
    private static ILogger log => LogHelper.GetLogger<SyncFailureHandler>();

    public SyncFailureHandler(CoreDbContext dbContext)
    {
        this.db = dbContext;
    }

    public void OnError(SyncChangePayload clientSyncChangePayload, SyncChangePayload hostSyncChangePayload, 
        Exception exception)
    {
        // A non-null host payload always means HostToClient, even when a client payload is also
        // passed. Only when the host payload is null is the client payload used, so that one must
        // be non-null then.
        var syncOperationDirection = hostSyncChangePayload != null
            ? SyncOperationDirection.HostToClient
            : SyncOperationDirection.ClientToHost;
        SyncChangeEntryBase failingEntry;
        object? entity;

        switch (syncOperationDirection)
        {
            case SyncOperationDirection.ClientToHost:
                failingEntry = clientSyncChangePayload.ChangeEntry;
                entity = clientSyncChangePayload.Entity;
                log.Error(logHelper => logHelper(
                        "Sending a '{0}' ({1}) client change entry to the host has failed. (entityId: {2})",
                        failingEntry.EntityTypeName, failingEntry.ChangeType, failingEntry.EntityId
                    ),
                    exception
                );
                break;
            case SyncOperationDirection.HostToClient:
                failingEntry = hostSyncChangePayload.ChangeEntry;
                entity = hostSyncChangePayload.Entity;
                log.Error(logHelper => logHelper(
                        "Applying a '{0}' ({1}) host change entry to the client has failed. (entityId: {2})",
                        failingEntry.EntityTypeName, failingEntry.ChangeType, failingEntry.EntityId
                    ),
                    exception
                );
                break;
            default:
                // The ternary above yields only the two handled values, so the shown code never
                // reaches this branch.
                throw new NotSupportedException($"Handling errors for {syncOperationDirection.ToDisplayString()} sync operations is not supported.");
        }

        // The null-conditional calls leave the missing side null. In the host-to-client case both
        // sides can be filled when both payloads were passed.
        var clientEntityInfo = clientSyncChangePayload?.CreateEntityInfo();
        var hostEntityInfo = hostSyncChangePayload?.CreateEntityInfo();

        var entry = new SyncEntryFailure
        {
            OperationDirection = syncOperationDirection,
            State = SyncEntryFailureState.Unresolved, 
            EntityClrTypeFullName = failingEntry.EntityClrTypeFullName,
            EntityTypeName = failingEntry.EntityTypeName,
            ClientEntityInfo = clientEntityInfo,
            HostEntityInfo = hostEntityInfo,
            ExceptionInfo = ExceptionInfo.FromException(exception)
        };

        // Add only tracks the new row; nothing is written until the context is saved elsewhere.
        db.SyncEntryFailures.Add(entry);
    }

    public void OnSuccess(SyncChangeEntryBase syncEntry)
    {
        // Matches on either side's entity id, so one success resolves failures from both
        // directions, including rows that were already resolved.
        var entries = db.SyncEntryFailures
            .Where(
                m => 
                    (m.HostEntityInfo != null && m.HostEntityInfo.EntityId == syncEntry.EntityId) ||
                    (m.ClientEntityInfo != null && m.ClientEntityInfo.EntityId == syncEntry.EntityId)
            )
            .ToArray();
        
        foreach (var entry in entries)
        {
            entry.State = SyncEntryFailureState.Resolved;
        }
    }
}
