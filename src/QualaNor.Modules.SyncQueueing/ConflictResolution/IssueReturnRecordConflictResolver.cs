using Sylenix.Json;
using Sylenix.Linq;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Database;
using QualaNor.Core.Database.SavePipeline;
using QualaNor.Core.Database.SavePipeline.Middleware;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Sync;
using QualaNor.Modules.SyncQueueing.ConflictResolution.Abstractions;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;
using QualaNor.Modules.SyncQueueing.Resources;
using QualaNor.SensorTypes;

namespace QualaNor.Modules.SyncQueueing.ConflictResolution;

/// <summary>
/// The conflict resolution logic for IssueReturnRecord entities.
/// </summary>
public class IssueReturnRecordConflictResolver : SyncConflictResolver {
    private static ILogger log => LogHelper.GetLogger<IssueReturnRecordConflictResolver>();

    /// <inheritdoc />
    public override Type EntityClrType => typeof (IssueReturnRecord);

    /// <inheritdoc />
    protected override void Resolve (CoreDbContext dbContext, SyncChangePayload clientChangePayload, SyncChangePayload hostChangePayload) {
        var clientEntity = clientChangePayload.Entity as IssueReturnRecord;
        var hostEntity = hostChangePayload.Entity as IssueReturnRecord;

        if ((clientChangePayload.Entity != null && clientEntity == null) || (hostChangePayload.Entity != null && hostEntity == null)) {
            var message = $"The {nameof (IssueReturnRecordConflictResolver)} cannot be used to resolve conflicts between {clientChangePayload.Entity?.GetType().Name ?? "<NULL>"} client entities and {hostChangePayload.Entity?.GetType().Name ?? "<NULL>"} host entities.";
            throw new InvalidOperationException (message);
        }

        // GetIssueReturnState dereferences the record without a null check, so a Delete payload
        // with no entity is given the Invalid state here instead of being classified.
        var clientState = clientEntity != null ? GetIssueReturnState(clientEntity) : IssueReturnState.Invalid;
        var hostState = hostEntity != null ? GetIssueReturnState(hostEntity) : IssueReturnState.Invalid;

        // since issue/return records can download from all synced controllers, it is possible the save pipeline does not support
        // change tracking and might offline client changes created from host changes. But in order to be able to create additional
        // amendment records or modify existing records these changes need to be synced. So SyncChangeTrackingMiddleware needs to
        // be added to the pipeline and run for any changes to this entity type.
        if (!dbContext.SaveChangesPipeline.Middlewares.OfType<SyncChangeTrackingMiddleware>().Any(out var changeTrackingMiddleware))
            throw new InvalidOperationException ("The save pipeline does not contain the SyncChangeTrackingMiddleware, which is required for processing host changes. Ensure that the SyncChangeTrackingMiddleware is registered in the save pipeline.");

        // The tracker reuses the registered middleware's options, so the outbound changes queued
        // here follow the same rules as normal saves.
        var syncChangeTracker = new SyncChangeTracker (dbContext, changeTrackingMiddleware.Options);

        switch ((clientChangePayload.ChangeEntry.ChangeType, hostChangePayload.ChangeEntry.ChangeType)) {
            case (ChangeType.Insert, ChangeType.Insert):
            case (ChangeType.Insert, ChangeType.Update):
            case (ChangeType.Update, ChangeType.Insert):
                // we can try to find host entity with the same values, so we do not create a new record since
                // otherwise it might result in duplicate dose for the user.
                if (clientEntity!.ID == hostEntity!.ID || clientState == IssueReturnState.IssuedOnly && hostState == IssueReturnState.ReturnedOnly || clientState == IssueReturnState.ReturnedOnly && hostState == IssueReturnState.IssuedOnly) {
                    MergeChanges (clientEntity!, clientState, hostEntity!, hostState, dbContext, syncChangeTracker);
                }
                else {
                    // the server thinks the client entity is a new entity, so we create the host entity and track
                    // the client entity as an outbound change to the server
                    dbContext.Add (hostChangePayload.Entity!);

                    var clientEntry = dbContext.Entry (clientEntity);
                    // The client record is queued as a Create so the server receives it as a
                    // record of its own, next to the host record just added.
                    syncChangeTracker.AddClientOutboundChange (clientEntry, ChangeType.Insert);
                }

                break;
            case (ChangeType.Update, ChangeType.Update):
                MergeChanges (clientEntity!, clientState, hostEntity!, hostState, dbContext, syncChangeTracker);
                break;
            case (ChangeType.Update, ChangeType.Delete):
                dbContext.Remove (clientChangePayload.Entity!);
                break;
            case (ChangeType.Delete, ChangeType.Insert):
            case (ChangeType.Delete, ChangeType.Update):
                dbContext.Add (hostChangePayload.Entity!);
                break;
            case (ChangeType.Insert, ChangeType.Delete):
            case (ChangeType.Delete, ChangeType.Delete):
                break;
            default:
                throw new NotSupportedException ($"Resolving conflicts of type {clientChangePayload.ChangeEntry.ChangeType} (client) and {hostChangePayload.ChangeEntry.ChangeType} (host) for issue/return records is not supported.");
        }
    }

    private static void MergeChanges (IssueReturnRecord clientEntity, IssueReturnState clientState, IssueReturnRecord hostEntity, IssueReturnState hostState, CoreDbContext dbContext, SyncChangeTracker syncChangeTracker) {
        // Based on testing scenarios, the merging is done by assuming that the first issue/return record was opened from Issue Mode
        // and the second issue/return record was opened from Return Mode, causing two separate records to be created. The host/desktop
        // user entered an issue, synced it to the server which opened it in issue mode and waited for a dose to be recorded by the
        // desktop user. The desktop user received the issue with no return (in return mode) and recorded a dose to be wrritten to the
        // badge. But there was no network communication at the time, so the conflict occurred when the syncing happened. After both the
        // opening and closing dose is synced, the result should be an issue entity and a return entity, with a single return dosimeter
        // result being used for both.

        // If the record is identical assume this has somehow synced more than once (it can't be a duplicate because this would result
        // in a primary key duplicate error rather than a sync conflict)
        var syncComparer = new SyncComparer<IssueReturnRecord> (dbContext.Model.FindEntityType (typeof (IssueReturnRecord))!);

        // safest to check using the sync equivalent value, the server version could technically be different
        // because the version is computed by the server when syncing the server.
        if (syncComparer.AreSyncEquivalent (clientEntity, hostEntity)) {
            return;
        }

        log.Info (m => m ("Merging an issued only and returned only record into one closed record. (clientState: {0}, clientEntity: {1}, hostState: {2}, hostEntity: {3})", clientState, clientEntity.ToDebugString(), hostState ,hostEntity.ToDebugString ()));

        // UserId must match otherwise data will end up being lost
        if (hostEntity.UserId.HasValue && clientEntity.UserId.HasValue && hostEntity.UserId != clientEntity.UserId)
            throw new InvalidOperationException ("It is not possible to automatically resolve a new-new issue/return record conflict when the host and client records both have different users because it is not possible to determine who the received dose should be assigned to.");

        // IssueResultId must match, if both have issue results, otherwise data will end up being lost
        if (hostEntity.IssueResultId is not null && clientEntity.IssueResultId is not null && hostEntity.IssueResultId != clientEntity.IssueResultId)
            throw new InvalidOperationException ("It is not possible to automatically resolve a new-new issue/return record conflict when the host and client records both have issue results because data would be lost.");

        // this could still have it's return badge id and return result ID properties return the wrong value, but those will be updated when the return results get merged below
        var isHp10DoseHigher = SelectReturnRecordWithHighestDose (dbContext, clientEntity, hostEntity);
        // On a tie in Hp10Dose, or when neither record has a return result, the host record counts
        // as the higher one and the client record is the lower.
        var lowerDoseRecord = isHp10DoseHigher == clientEntity ? hostEntity : clientEntity;

        // The host record is the base of the merge, so every field not set below keeps its host
        // value, including ID.
        var mergedEntity = JsonCopier.Copy (hostEntity);
        // For each nullable field the host value wins when present, and the client value only
        // fills a gap. Issued-only plus returned-only therefore gives both dates.
        mergedEntity.DateIssued = hostEntity.DateIssued ?? clientEntity.DateIssued;
        mergedEntity.DateReturned = hostEntity.DateReturned ?? clientEntity.DateReturned;
        mergedEntity.UserId = hostEntity.UserId ?? clientEntity.UserId;
        mergedEntity.AssetId = hostEntity.AssetId ?? clientEntity.AssetId;
        mergedEntity.IssueResultId = hostEntity.IssueResultId ?? clientEntity.IssueResultId;
        mergedEntity.ZoneId = hostEntity.ZoneId ?? clientEntity.ZoneId;
        mergedEntity.ActivityId = hostEntity.ActivityId ?? clientEntity.ActivityId;
        mergedEntity.Reason = isHp10DoseHigher.Reason ?? lowerDoseRecord.Reason;
        // This must run before the record is stored, because an amendment may be created that
        // points to mergedEntity.ID.
        mergedEntity.ReturnResultId = MergeReturnResults (dbContext, syncChangeTracker, isHp10DoseHigher, lowerDoseRecord, mergedEntity.ID);
        // The type is taken from whichever side holds the return, and from the client when the
        // host is not returned-only.
        mergedEntity.Type = hostState == IssueReturnState.ReturnedOnly ? hostEntity.Type : clientEntity.Type;
        mergedEntity.IsTransfer = hostEntity.IsTransfer && clientEntity.IsTransfer; // if there is a disagreement better to be more restrictive
        // Denied wins over Requested, and Requested wins over Granted. For example, Granted with
        // Requested gives Requested.
        if (hostEntity.ApprovalStatus == ApprovalStatus.Denied || clientEntity.ApprovalStatus == ApprovalStatus.Denied)
            mergedEntity.ApprovalStatus = ApprovalStatus.Denied;
        else if (hostEntity.ApprovalStatus == ApprovalStatus.Requested || clientEntity.ApprovalStatus == ApprovalStatus.Requested)
            mergedEntity.ApprovalStatus = ApprovalStatus.Requested;
        else
            mergedEntity.ApprovalStatus = ApprovalStatus.Granted;

        mergedEntity.ApprovalBatchNo = Math.Max (hostEntity.ApprovalBatchNo, clientEntity.ApprovalBatchNo);

        // The client entity is swapped for the merged one. Because the merged record keeps the
        // host ID, this can be a replace when the IDs differ.
        dbContext.ReplaceOrOverwrite (clientEntity, mergedEntity);

        var clientEntryToBeUpdated = dbContext.Entry (mergedEntity);
        // The merge result exists only locally, so it is queued as an Update to be sent back to
        // the server.
        syncChangeTracker.AddClientOutboundChange (clientEntryToBeUpdated, ChangeType.Update);
    }

    /// <summary>
    /// This picks the record whose return result has the higher Hp10Dose, so the larger received
    /// dose is kept and cannot be lost in the merge.
    /// </summary>
    private static IssueReturnRecord SelectReturnRecordWithHighestDose (CoreDbContext dbContext, IssueReturnRecord clientEntity, IssueReturnRecord hostEntity) {
        // if one record has a result and the other does not, we can simply use the one that has the result
        // this is important when the new IssueReturnRecord was created at the desktop user where the sensor result
        // is only saved when it is submitted to the server by the sync client, which is after the issue/records are
        // saved.
        if (clientEntity.ReturnResultId is null) {
            return hostEntity;
        }
        else if (hostEntity.ReturnResultId is null) {
            return clientEntity;
        }

        // Both results must already be in the database. A missing result throws instead of
        // silently choosing a side.
        var clientReturnResult = dbContext.SensorResults.Find (clientEntity.ReturnResultId) ?? throw new InvalidOperationException ($"Unable to find the sensor result with ID {clientEntity.ReturnResultId} for the client entity.");
        var hostReturnResult = dbContext.SensorResults.Find (hostEntity.ReturnResultId) ?? throw new InvalidOperationException ($"Unable to find the sensor result with ID {hostEntity.ReturnResultId} for the host entity.");
        // A strict greater-than, so equal doses favour the host record.
        var winningEntity = clientReturnResult.Hp10Dose > hostReturnResult.Hp10Dose ? clientEntity : hostEntity;
        return winningEntity;
    }

    private static Guid? MergeReturnResults (CoreDbContext dbContext, SyncChangeTracker syncChangeTracker, IssueReturnRecord winningEntity, IssueReturnRecord losingEntity, Guid mergedRecordId) {
        if (winningEntity.ReturnResultId is not null) {
            // An amendment is created only when both records have return results and those results
            // differ. An identical or missing loser result creates nothing.
            if (losingEntity.ReturnResultId is not null && losingEntity.ReturnResultId != winningEntity.ReturnResultId) {
                // create a sensor result amendment for the losing sensor result so the user can see the reason the winning result was saved instead
                CreateSensorResultAmendment (losingEntity, winningEntity.ReturnResultId, dbContext, syncChangeTracker, mergedRecordId);
            }

            return winningEntity.ReturnResultId!.Value;
        }
        else {
            // The winner has no result here, so the loser's result is used, and it may also be
            // null.
            return losingEntity.ReturnResultId;
        }
    }

    /// <summary>
    /// This records which sensor result was replaced and why, and ties it to the merged
    /// issue/return record.
    /// </summary>
    private static void CreateSensorResultAmendment (IssueReturnRecord oldEntity, Guid? newSensorResultId, CoreDbContext dbContext, SyncChangeTracker syncChangeTracker, Guid mergedRecordId) {
        var oldSensorResultId = oldEntity.ReturnResultId;

        var amendmentRecord = new SensorResultAmendment {
            AmendmentDate = DateTime.UtcNow,
            AmendedById = null, // host user will be the same entity row as client user, so we can't know it here
            Description = string.IsNullOrWhiteSpace(oldEntity.Reason) ? LocalizedText.IssueReturn_SyncConflict_AmendmentCreated_Message : oldEntity.Reason + Environment.NewLine + "(" + LocalizedText.IssueReturn_SyncConflict_AmendmentCreated_Message + ")",
            OriginalResultId = oldSensorResultId,
            SensorResultId = newSensorResultId ?? throw new InvalidOperationException ("There must be a new sensor result id for an amendment record."), // the caller prevents this, but fail-fast for later implementation changes
            IssueReturnRecordId = mergedRecordId
        };

        dbContext.SensorResultAmendments.Add (amendmentRecord);

        var issueReturnAmendmentEntry = dbContext.Entry (amendmentRecord);
        // The amendment is created on the client, so it is queued as a Create for the server.
        syncChangeTracker.AddClientOutboundChange (issueReturnAmendmentEntry, ChangeType.Insert);
    }

    /// <summary>
    /// Only Active and Passive records are classified by their dates. Every other type is
    /// NotIssuedOrReturned, whatever dates it has.
    /// </summary>
    private static IssueReturnState GetIssueReturnState (IssueReturnRecord record) {
        if (record.Type != IssueReturnRecordType.Active && record.Type != IssueReturnRecordType.Passive) {
            return IssueReturnState.NotIssuedOrReturned;
        }
        else if (record.DateIssued.HasValue && record.DateReturned.HasValue) {
            return IssueReturnState.IssuedAndReturned;
        }
        else if (record.DateIssued.HasValue) {
            return IssueReturnState.IssuedOnly;
        }
        else if (record.DateReturned.HasValue) {
            return IssueReturnState.ReturnedOnly;
        }
        else {
            // A record with neither date set never satisfies the issued-only/returned-only
            // pairing, so it only merges when the IDs match or in the Update/Update case.
            return IssueReturnState.Invalid;
        }
    }

    private enum IssueReturnState {
        Invalid,
        IssuedOnly,
        ReturnedOnly,
        IssuedAndReturned,
        NotIssuedOrReturned
    }
}
