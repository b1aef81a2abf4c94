/*
 * Matches client entries against host entries of one entity type. New entries are first paired by
 * ID, and those left over on each side are then paired with the comparer given to the constructor.
 * All other change types are paired by ID only. The results are joined into one array.
 */
using Sylenix.Observable.Interfaces;
using QualaNor.Core.Sync.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Core.Sync
{
    /// <inheritdoc cref="ISyncEntryPairer{TEntity}"/>
    public class SyncEntryPairer<TEntity> : ISyncEntryPairer<TEntity>
        where TEntity : class, ISyncableEntity
    {
        #region Fields

        /// <summary>
        /// Used only in the second pass over new entries.
        /// </summary>
        private readonly IEqualityComparer<ISyncEntry<TEntity>> equalityComparer;

        /// <summary>
        /// Static per closed generic type; compares entities by ID alone.
        /// </summary>
        private static readonly IEqualityComparer<TEntity> ID_EQUALITY_COMPARER = new EntityEqualityComparer<TEntity>(m => new { m.ID });

        #endregion Fields

        #region Constructors
        /// <summary>
        /// Wraps an entity comparer so that it compares entries through their Entity values.
        /// </summary>
        public SyncEntryPairer(IEqualityComparer<TEntity> equalityComparer)
            : this(new SelectComparer<ISyncEntry<TEntity>, TEntity>(equalityComparer, m => m.Entity))
        { }

        public SyncEntryPairer(IEqualityComparer<ISyncEntry<TEntity>> equalityComparer)
        {
            // A null comparer is rejected here rather than failing later inside Pair.
            this.equalityComparer = equalityComparer ?? throw new ArgumentNullException(nameof(equalityComparer));
        }
        #endregion Constructors

        #region Methods

        /// <inheritdoc cref="ISyncEntryPairer{TEntity}.Pair(IEnumerable{ISyncEntry{TEntity}}, IEnumerable{ISyncEntry{TEntity}})"/>
        public IReadOnlyCollection<SyncEntryPair<TEntity>> Pair(IEnumerable<ISyncEntry<TEntity>> clientEntries, IEnumerable<ISyncEntry<TEntity>> hostEntries)
        {
            var clientNewEntries = clientEntries.Where(m => m.ChangeType == SyncChangeType.New);
            var hostNewEntries = hostEntries.Where(m => m.ChangeType == SyncChangeType.New);

            // Only pairs with both sides filled are kept, so an unmatched new entry stays free for
            // the second pass.
            var newPairs1 = clientNewEntries.PairWith(hostNewEntries, ID_EQUALITY_COMPARER).Where(m => m.HostEntry != null && m.ClientEntry != null);

            // Except uses the entries' own equality, so an entry equal to one already paired by ID
            // is also removed.
            var clientSecondTryNewEntries = clientNewEntries.Except(newPairs1.Select(m => m.ClientEntry));
            var hostSecondTryNewEntries = hostNewEntries.Except(newPairs1.Select(m => m.HostEntry));

            // A client entry with ID A and a host entry with ID B that the supplied comparer finds
            // equal pair here; no null filter follows, so one-sided results stay in.
            var newPairs2 = clientSecondTryNewEntries.PairWith(hostSecondTryNewEntries, equalityComparer);

            var newPairs = newPairs1.Concat(newPairs2);

            var clientUpdatedEntries = clientEntries.Where(m => m.ChangeType != SyncChangeType.New);
            var hostUpdatedEntries = hostEntries.Where(m => m.ChangeType != SyncChangeType.New);

            // Non-new entries never get the content fallback; an update whose ID has no match on
            // the other side is paired only as far as PairWith allows.
            var updatedPairs = clientUpdatedEntries.PairWith(hostUpdatedEntries, ID_EQUALITY_COMPARER);

            // ToArray runs the deferred queries once and returns a fixed collection.
            var pairs = newPairs.Concat(updatedPairs).ToArray();

            return pairs;
        }
        #endregion Methods
    }
}
