/*
 * Carries the outcome of one save: added entities, removed entities, modified entity records and
 * relationship changes. These objects pass through the SavedChanges and CollectionModified events.
 * Each subscription builds its own instance holding only what matches it.
 */
using Sylenix.CS.EventArguments;
using Sylenix.Observable.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sylenix.Observable.EventArguments
{
    public class SavedChangesEventArgs : EventArgs
    {
        /// <summary>
        /// Each list starts empty, and its setter swaps null for an empty array, so readers can
        /// enumerate without null checks.
        /// </summary>
        private IReadOnlyList<object> newItems = Array.Empty<object>();
        private IReadOnlyList<object> oldItems = Array.Empty<object>();
        private IReadOnlyList<DbEntityModifiedEventArgs> modifiedItems = Array.Empty<DbEntityModifiedEventArgs>();
        private IReadOnlyList<DbRelationshipModifiedEventArgs> relationshipChanges = Array.Empty<DbRelationshipModifiedEventArgs>();

        public IReadOnlyList<object> NewItems { get { return newItems; } set { newItems = value ?? Array.Empty<object>(); } }
        public IReadOnlyList<object> OldItems { get { return oldItems; } set { oldItems = value ?? Array.Empty<object>(); } }
        public IReadOnlyList<DbEntityModifiedEventArgs> ModifiedItems { get { return modifiedItems; } set { modifiedItems = value ?? Array.Empty<DbEntityModifiedEventArgs>(); } }
        public IReadOnlyList<DbRelationshipModifiedEventArgs> RelationshipChanges { get { return relationshipChanges; } set { relationshipChanges = value ?? Array.Empty<DbRelationshipModifiedEventArgs>(); } }

        /// <summary>
        /// Lazily chains new, then old, then modified entities. Modified records add their current
        /// Entity, not OriginalEntity. Each enumeration reads the lists as they are at that moment.
        /// </summary>
        public IEnumerable<object> AllChangedEntities
        {
            get
            {
                var modifies = ModifiedItems.Select(m => m.Entity);
                var all = NewItems.Concat(OldItems).Concat(modifies);
                return all;
            }
        }
    }

    /// <summary>
    /// Handler shape shared by the SavedChanges and CollectionModified events.
    /// </summary>
    public delegate void SavedChangesEventHandler(object sender, SavedChangesEventArgs e);
}
