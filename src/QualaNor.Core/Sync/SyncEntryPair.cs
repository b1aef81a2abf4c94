/*
 * Holds the client-side and host-side entries matched for one entity, either of which may be null,
 * and exposes them to non-generic code through ISyncEntryPair. Two pairs are equal when both their
 * client entries and their host entries are equal.
 */
using Sylenix.Observable.Interfaces;
using System;
using System.Collections.Generic;

namespace QualaNor.Core.Sync
{
    public class SyncEntryPair<TEntity> : ISyncEntryPair
        where TEntity : ISyncableEntity
    {
        #region Properties

        public ISyncEntry<TEntity> ClientEntry { get; set; }

        public ISyncEntry<TEntity> HostEntry { get; set; }

        #endregion Properties

        #region ISyncEntryPair

        /// <summary>
        /// Explicit implementations return the typed entries as the non-generic ISyncEntry.
        /// </summary>
        ISyncEntry ISyncEntryPair.ClientEntry => this.ClientEntry;

        ISyncEntry ISyncEntryPair.HostEntry => this.HostEntry;

        #endregion ISyncEntryPair

        #region Methods

        /// <summary>
        /// A missing side prints as "null", e.g. "client: null, host: Address (New)".
        /// </summary>
        public override string ToString() => $"client: {ClientEntry?.ToString() ?? "null"}, host: {HostEntry?.ToString() ?? "null"}";

        /// <summary>
        /// The default comparer calls each entry's own Equals, so for SyncEntry values only
        /// EntityId, Entity and ChangeType matter.
        /// </summary>
        public override bool Equals(object obj) => obj is SyncEntryPair<TEntity> syncEntryPair && EqualityComparer<ISyncEntry<TEntity>>.Default.Equals(ClientEntry, syncEntryPair.ClientEntry) && EqualityComparer<ISyncEntry<TEntity>>.Default.Equals(HostEntry, syncEntryPair.HostEntry);

        public override int GetHashCode() => HashCode.Combine(ClientEntry, HostEntry);

        #endregion Methods
    }
}
