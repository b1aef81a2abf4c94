/*
 * Builds hash keys that let sync pairing match issue/return records from client and host by their
 * content instead of by ID. IssueReturnRecordSyncEntry copies the entity's IssueResult and
 * ReturnResult, so the comparer can rebuild the key from an entry alone.
 * IssueReturnRecordEntityKeyBuilder computes the same key from an entity when an entry is
 * constructed. IssueReturnRecordSyncPairer hands this comparer to the generic SyncEntryPairer, so
 * pairing uses these keys.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using QualaNor.Core.DbModels;
using QualaNor.DataIntegration.Converters;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Abstractions;

namespace QualaNor.Core.Sync
{
    public class IssueReturnRecordSyncComparer : HashEqualityComparer<ISyncEntry<IssueReturnRecord>>
    {
        /// <summary>
        /// Entries of any other ISyncEntry type get a null key, because only
        /// IssueReturnRecordSyncEntry carries the result fields the key is built from.
        /// </summary>
        public override byte[] GetEntityKey(ISyncEntry<IssueReturnRecord> entry)
        {
            byte[] hashCode = null;

            if (entry is IssueReturnRecordSyncEntry issueRecordEntry)
            {
                hashCode = GetEntityKey(issueRecordEntry.IssueResult, issueRecordEntry.ReturnResult, issueRecordEntry.EntityId);
            }

            return hashCode;
        }

        public byte[] GetEntityKey(IssueReturnRecord record)
        {
            byte[] hashCode = null;

            // A null record gives a null key. This happens when the entry constructors are handed
            // a null entity.
            if (record != null)
            {
                hashCode = GetEntityKey(record.IssueResult, record.ReturnResult, record.ID);
            }

            return hashCode;
        }

        private byte[] GetEntityKey(SensorResult issueResult, SensorResult returnResult, Guid entityId)
        {
            byte[] hashCode;

            // The issue result wins when both sides are a BaseEpdResult, and the return result is
            // used only when the issue result is not one.
            if (issueResult is BaseEpdResult issue)
            {
                // Adding one makes an issue hash the same as its return: an issue with IssueCount
                // 4 and serial S hashes {5, S}, as does a return with IssueCount 5 and serial S.
                hashCode = GetAggregateHashCode(new object[] { issue.IssueCount + 1, issue.SerialNo });
            }
            else if (returnResult is BaseEpdResult @return)
            {
                hashCode = GetAggregateHashCode(new object[] { @return.IssueCount, @return.SerialNo });
            }
            else
            {
                // With no BaseEpdResult on either side, the key depends only on the entity ID, so
                // such records pair only by identity.
                hashCode = HashConverter.Sha256Convert(entityId);
            }

            return hashCode;
        }
    }

    public class IssueReturnRecordEntityKeyBuilder
    {
        public static IssueReturnRecordEntityKeyBuilder Instance { get; } = new IssueReturnRecordEntityKeyBuilder();

        public byte[] GetEntityKey(IssueReturnRecord record)
        {
            // Delegating to the comparer means entity keys and entry keys are derived by the same
            // rule.
            IssueReturnRecordSyncComparer comparer = new IssueReturnRecordSyncComparer();
            var hashCode = comparer.GetEntityKey(record);
            return hashCode;
        }
    }

    public class IssueReturnRecordSyncEntry : SyncEntry<IssueReturnRecord>
    {
        public IssueReturnRecordSyncEntry()
        {
        }

        public IssueReturnRecordSyncEntry(IssueReturnRecord entity, SyncChangeType changeType) : base(entity, IssueReturnRecordEntityKeyBuilder.Instance.GetEntityKey(entity), changeType)
        {
            this.IssueResult = entity?.IssueResult;
            this.ReturnResult = entity?.ReturnResult;
        }

        public IssueReturnRecordSyncEntry(Guid entityId, IssueReturnRecord entity, SyncChangeType changeType) : base(entityId, entity, IssueReturnRecordEntityKeyBuilder.Instance.GetEntityKey(entity), changeType)
        {
            this.IssueResult = entity?.IssueResult;
            this.ReturnResult = entity?.ReturnResult;
        }

        public SensorResult IssueResult { get; set; }
        public SensorResult ReturnResult { get; set; }
    }

    public class IssueReturnRecordSyncPairer : ISyncEntryPairer<IssueReturnRecord>
    {

        private readonly SyncEntryPairer<IssueReturnRecord> innerPairer;

        public IssueReturnRecordSyncPairer()
        {
            IssueReturnRecordSyncComparer comparer = new IssueReturnRecordSyncComparer();
            innerPairer = new SyncEntryPairer<IssueReturnRecord>(comparer);
        }

        public IReadOnlyCollection<SyncEntryPair<IssueReturnRecord>> Pair(IEnumerable<ISyncEntry<IssueReturnRecord>> clientEntries, IEnumerable<ISyncEntry<IssueReturnRecord>> hostEntries) => innerPairer.Pair(clientEntries, hostEntries);
    }
}
