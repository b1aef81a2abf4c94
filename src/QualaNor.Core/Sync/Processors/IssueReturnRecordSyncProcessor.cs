/*
 * Syncs issue/return records, with special handling for records created on both host and client.
 * Entries are matched by IssueReturnRecordSyncPairer instead of a key comparer, and are built by
 * CreateSyncEntry from entities loaded together with their issue and return results. Conflicting
 * new entries are resolved in OnNewNewConflict, where GetIssueReturnState classifies each side
 * from its Type and dates. A host issue-only record paired with a client return-only record, or
 * the reverse, is merged into the host record; any other differing pair is kept as two records.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using QualaNor.SensorTypes;
using System;
using System.Linq;

namespace QualaNor.Core.Sync.Processors;

public class IssueReturnRecordSyncProcessor : DbSetSyncProcessor<IssueReturnRecord>
{
    #region Private Enums

    /// <summary>
    /// Derived by GetIssueReturnState rather than stored. Only an IssuedOnly/ReturnedOnly pairing
    /// across host and client leads to a merge.
    /// </summary>
    private enum IssueReturnState
    {
        Invalid,
        IssuedOnly,
        ReturnedOnly,
        IssuedAndReturned,
        NotIssuedOrReturned
    }

    #endregion Private Enums

    /// <summary>
    /// Resolved through LogHelper on every access, because the expression-bodied property keeps no
    /// cached instance.
    /// </summary>
    private static Microsoft.Extensions.Logging.ILogger log => Sylenix.Logging.LogHelper.GetLogger<IssueReturnRecordSyncProcessor>();

    public IssueReturnRecordSyncProcessor(CoreDbContext dbContext)
        : base(dbContext)
    { }

    /// <summary>
    /// Both Includes are required: CreateSyncEntry throws if IssueResult is not loaded while
    /// IssueResultId has a value.
    /// </summary>
    protected override IQueryable<IssueReturnRecord> DbSet => db
            .IssueReturnRecords
            .Include(m => m.IssueResult)
            .Include(m => m.ReturnResult);

    /// <summary>
    /// A new pairer instance is created each time this property is read.
    /// </summary>
    protected override ISyncEntryPairer<IssueReturnRecord> SyncEntryPairer => new IssueReturnRecordSyncPairer();

    protected override ISyncEqualityComparer<IssueReturnRecord> EntityComparer
    {
        get
        {
            // Any caller that reaches this property gets a NotSupportedException, because matching
            // records is left to the pairer above.
            throw new System.NotSupportedException("EntityComparer should not be used. IssueReturnRecordSyncPairer has its own comparer defined.");
        }
    }

    protected override ISyncEntry<IssueReturnRecord> OnNewNewConflict(ISyncEntry<IssueReturnRecord> clientEntry, ISyncEntry<IssueReturnRecord> hostEntry)
    {
        IssueReturnRecord clientEntity = clientEntry.Entity;
        IssueReturnRecord hostEntity = hostEntry.Entity;

        IssueReturnState clientState = GetIssueReturnState(clientEntity);
        IssueReturnState hostState = GetIssueReturnState(hostEntity);

        // Stays null when the two records are sync-equivalent. Otherwise it holds the base result
        // after a merge, or the host entry when both records are kept.
        ISyncEntry<IssueReturnRecord>? dropEntry;

        if (comparer.AreSyncEquivalent(clientEntry.Entity, hostEntry.Entity))
        {
            // If the entities are equivalent, there's no conflict.

            dropEntry = null;
        }
        else if ((clientState == IssueReturnState.IssuedOnly && hostState == IssueReturnState.ReturnedOnly)
             || (clientState == IssueReturnState.ReturnedOnly && hostState == IssueReturnState.IssuedOnly))
        {
            // Reached only when one side has an issue date alone and the other has a return date
            // alone.
            log.Info(m => m("Merging an issued only and returned only record into one closed record. (clientState: {0}, clientEntity: {1}, hostState: {2}, hostEntity: {3})", clientState, clientEntity.ToDebugString(), hostState, hostEntity.ToDebugString()));

            // Each guard trips only when both sides hold a value and the values differ; a null on
            // either side is filled from the other below. For example, host UserId null with
            // client 7 merges to 7, while host 5 with client 7 throws.
            if (hostEntity.UserId.HasValue && clientEntity.UserId.HasValue && hostEntity.UserId != clientEntity.UserId)
            {
                throw new InvalidOperationException("It is not possible to automatically resolve a new-new issue/return record conflict when the host and client records both have different users because it is not possible to determine who the received dose should be assigned to.");
            }
            if (hostEntity.IssueResultId.HasValue && clientEntity.IssueResultId.HasValue && hostEntity.IssueResultId != clientEntity.IssueResultId)
            {
                throw new InvalidOperationException("It is not possible to automatically resolve a new-new issue/return record conflict when the host and client records both have issue results because data would be lost.");
            }
            if (hostEntity.ReturnResultId.HasValue && clientEntity.ReturnResultId.HasValue && hostEntity.ReturnResultId != clientEntity.ReturnResultId)
            {
                throw new InvalidOperationException("It is not possible to automatically resolve a new-new issue/return record conflict when the host and client records both have return results because data would be lost.");
            }

            // Host values win and client values only fill gaps, so an issue date from one side and
            // a return date from the other combine into one record carrying both dates.
            hostEntity.DateIssued = hostEntity.DateIssued ?? clientEntity.DateIssued;
            hostEntity.DateReturned = hostEntity.DateReturned ?? clientEntity.DateReturned;
            hostEntity.UserId = hostEntity.UserId ?? clientEntity.UserId;
            hostEntity.AssetId = hostEntity.AssetId ?? clientEntity.AssetId;
            hostEntity.IssueResultId = hostEntity.IssueResultId ?? clientEntity.IssueResultId;
            hostEntity.ReturnResultId = hostEntity.ReturnResultId ?? clientEntity.ReturnResultId;
            hostEntity.ZoneId = hostEntity.ZoneId ?? clientEntity.ZoneId;
            hostEntity.ActivityId = hostEntity.ActivityId ?? clientEntity.ActivityId;

            // The type is taken from the return-only side: it is kept from the host when the host
            // is ReturnedOnly and taken from the client otherwise.
            hostEntity.Type = (hostState == IssueReturnState.ReturnedOnly) ? hostEntity.Type : clientEntity.Type;
            // The merged record is a transfer only when both input records were transfers.
            hostEntity.IsTransfer = hostEntity.IsTransfer && clientEntity.IsTransfer;

            // The strictest status wins, with Invalid over Pending over Approved; for example,
            // host Approved and client Pending gives Pending. Any other combination ends as
            // Approved.
            if (hostEntity.ApprovalStatus == ApprovalStatus.Invalid || clientEntity.ApprovalStatus == ApprovalStatus.Invalid)
            {
                hostEntity.ApprovalStatus = ApprovalStatus.Invalid;
            }
            else if (hostEntity.ApprovalStatus == ApprovalStatus.Pending || clientEntity.ApprovalStatus == ApprovalStatus.Pending)
            {
                hostEntity.ApprovalStatus = ApprovalStatus.Pending;
            }
            else
            {
                hostEntity.ApprovalStatus = ApprovalStatus.Approved;
            }

            // Keeps the larger batch number; for example, 3 and 5 give 5.
            hostEntity.ApprovalBatchNo = Math.Max(hostEntity.ApprovalBatchNo, clientEntity.ApprovalBatchNo);

            // The merged host entity is marked for update before the base conflict handling
            // decides which entry to return.
            UpdateEntity(hostEntry);

            dropEntry = base.OnNewNewConflict(clientEntry, hostEntry);
        }
        else
        {
            // Records that differ but cannot be merged are both kept: the client record is added
            // as its own entity and the host entry is returned.
            AddEntity(clientEntry);

            dropEntry = hostEntry;
        }
        // Runs in every branch, so the host entity is validated even when it was left unchanged.
        db.Validator.ValidateEntry(db.Entry(hostEntity));

        return dropEntry;
    }

    protected override ISyncEntry<IssueReturnRecord> CreateSyncEntry(Guid entityId, IssueReturnRecord? entity, SyncChangeType changeType)
    {
        // A null entity skips this check. ReturnResult is not checked here, only IssueResult.
        if (entity?.IssueResultId != null && entity.IssueResult == null)
        {
            throw new InvalidOperationException($"{nameof(IssueReturnRecord)}.{nameof(IssueReturnRecord.IssueResult)} is null when {nameof(IssueReturnRecord)}.{nameof(IssueReturnRecord.IssueResultId)} has a value. Ensure {nameof(IssueReturnRecord)}.{nameof(IssueReturnRecord.IssueResult)} is included in the database query used to obtain this entity.");
        }

        // Each entry is tagged with this processor's FullName.
        return new IssueReturnRecordSyncEntry(entityId, entity, changeType)
        {
            SyncProcessorFullName = FullName
        };
    }

    private static IssueReturnState GetIssueReturnState(IssueReturnRecord record)
    {
        // Type is checked first, so a record of any other type is NotIssuedOrReturned whatever its
        // dates.
        if (record.Type is not(IssueReturnRecordType.IssuedOnly or IssueReturnRecordType.DoseReceived))
        {
            return IssueReturnState.NotIssuedOrReturned;
        }
        else if (record.DateIssued.HasValue && record.DateReturned.HasValue)
        {
            return IssueReturnState.IssuedAndReturned;
        }
        else if (record.DateIssued.HasValue)
        {
            return IssueReturnState.IssuedOnly;
        }
        else if (record.DateReturned.HasValue)
        {
            return IssueReturnState.ReturnedOnly;
        }
        else
        {
            // Reached when an issued-only or dose-received record has neither an issue date nor a
            // return date.
            return IssueReturnState.Invalid;
        }
    }
}
