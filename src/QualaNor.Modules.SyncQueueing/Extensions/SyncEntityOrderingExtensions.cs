/*
 * Orders tracked EF Core entries so they can be replayed in a dependency-safe sequence. Entries
 * are split by state, and each group goes through OrderByDependency on its metadata.
 * OrderSelfRefEntities then sorts rows within one type hierarchy so parents come before children.
 * Added rows come first, then modified rows, then deleted rows in reverse order. The
 * self-reference sort builds parent/child maps from key and foreign-key values and walks them
 * depth-first from the roots. It then appends any rows not reached from a root, such as members of
 * a cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sylenix;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata;
using QualaNor.Core.Sync.Extensions;

namespace QualaNor.Modules.SyncQueueing.Extensions
{
    public static class SyncEntityOrderingExtensions
    {
        public static IEnumerable<EntityEntry> ApplySyncOrdering(this IEnumerable<EntityEntry> entries)
        {
            // 1. Split entries by state
            var addedEntries = entries.Where(e => e.State == EntityState.Added);
            // Entries in other states, such as Unchanged or Detached, match none of the three
            // filters and are left out of the result.
            var modifiedEntries = entries.Where(e => e.State == EntityState.Modified);
            var deletedEntries = entries.Where(e => e.State == EntityState.Deleted);

            // 2. Dependency-order across different types
            var addedOrdered = addedEntries.OrderByDependency(e => e.Metadata).OrderSelfRefEntities();
            var modifiedOrdered = modifiedEntries.OrderByDependency(e => e.Metadata).OrderSelfRefEntities();
            // Reversing the deleted sequence places each self-referencing child ahead of its
            // parent, the opposite of the insert order.
            var deletedOrdered = deletedEntries.OrderByDependency(e => e.Metadata).OrderSelfRefEntities().Reverse();

            // 3. Combine in desired order: Added → Modified → Deleted reversed
            var final = addedOrdered
                .Concat(modifiedOrdered)
                .Concat(deletedOrdered);

            return final;
        }



        /// <summary>
        /// Groups entries by the full name of their root CLR type, so derived types of one
        /// hierarchy are sorted together as one block. Every group holds at least one entry, which
        /// keeps the First call below from failing; empty input yields an empty list.
        /// </summary>
        private static IEnumerable<EntityEntry> OrderSelfRefEntities(this IEnumerable<EntityEntry> entries)
        {
            var sortedEntries = new List<EntityEntry>();
            var entryType = entries.GroupBy(e => e.Metadata.GetRootType().ClrType.FullName)
                .ToDictionary(g => g.Key, g => g.ToList());
            foreach (var type in entryType.Keys)
            {
                var entries_ = entryType[type];
                var sortedEntries_ = OrderHierarchicalEntities(entries_);
                sortedEntries.AddRange(sortedEntries_);
            }
            return sortedEntries;
        }

        /// <summary>
        /// Uses only the first primary-key property and the first property of the first
        /// self-referencing foreign key found. If either is missing, the entries come back in input
        /// order.
        /// </summary>
        private static IEnumerable<EntityEntry> OrderHierarchicalEntities(List<EntityEntry> entries)
        {
            List<EntityEntry> entries_ = [.. entries];
            // The first entry's metadata stands for the whole group, since all of them share one
            // root type.
            var entityType = entries.First().Metadata;
            var keyProp = entityType.FindPrimaryKey()?.Properties.FirstOrDefault();

            if (keyProp is null) return entries_;
            var rootType = entityType.GetRootType();
            // The search covers foreign keys declared on every type in the hierarchy, because the
            // self reference may be declared on a derived type rather than on the root.
            var selfRefForeignKey = rootType.GetDerivedTypesInclusive()
                .SelectMany(t => t.GetDeclaredForeignKeys())
                .FirstOrDefault(fk => fk.PrincipalEntityType.ClrType.Is(rootType.ClrType));

            var foreignKeyProp = selfRefForeignKey?.Properties.FirstOrDefault();

            if (foreignKeyProp is null) return entries_;

            var keyName = keyProp.Name;
            var foreignKeyName = foreignKeyProp.Name;

            var childToParent = new Dictionary<object, object?>();
            var parentToChildren = new Dictionary<object, List<object>>();
            var entitiesById = new Dictionary<object, EntityEntry>();

            foreach (var entry in entries)
            {
                // An entry whose key value is null is skipped here and again in the final loop, so
                // it does not appear in the output.
                var idValue = entry.Property(keyName).CurrentValue;
                if (idValue is null) continue;

                entitiesById[idValue] = entry;

                // The foreign-key property is looked up on the entry's own type, because a sibling
                // derived type may not declare it; in that case the entry counts as having no
                // parent.
                var parentIdValue = (entry.Metadata.FindProperty(foreignKeyName) != null)
                    ? entry.Property(foreignKeyName).CurrentValue
                    : null;

                // A row pointing at itself is treated as parentless. Matching relies on boxed
                // value equality, so a Guid key and a Guid? foreign key holding the same value
                // compare equal.
                if (parentIdValue is not null && !parentIdValue.Equals(idValue))
                {
                    childToParent[idValue] = parentIdValue;

                    if (!parentToChildren.ContainsKey(parentIdValue))
                        parentToChildren[parentIdValue] = new List<object>();

                    parentToChildren[parentIdValue].Add(idValue);
                }
            }

            // A root is an entry with no parent, or one whose parent is not in this batch. With
            // ids 1 (no parent), 2 (parent 1), 3 (parent 2) and 4 (parent 99), the roots are 1 and
            // 4, and the walk emits 1, 2, 3, 4.
            var roots = entitiesById.Keys
                .Where(id => !childToParent.ContainsKey(id) || !entitiesById.ContainsKey(childToParent[id]))
                .ToList();

            var sortedEntries = new List<EntityEntry>();
            var visited = new HashSet<object>();

            foreach (var root in roots)
            {
                VisitTopDown(root, parentToChildren, entitiesById, visited, sortedEntries);
            }

            // Entries never reached from a root are appended in input order. For example, 5 with
            // parent 6 and 6 with parent 5 form a cycle with no root, so both are emitted here.
            foreach (var entry in entries)
            {
                // Add others (orphaned or not part of tree)
                var nodeId = entry.Property(keyName).CurrentValue;
                if (nodeId is not null && !visited.Contains(nodeId))
                {
                    sortedEntries.Add(entry);
                    visited.Add(nodeId);
                }

            }

            return sortedEntries;
        }


        /// <summary>
        /// Depth-first pre-order walk that adds a node before its children, with children taken in
        /// input order. The visited set stops revisits, and recursion depth equals the depth of the
        /// tree.
        /// </summary>
        static void VisitTopDown(
            object nodeId,
            Dictionary<object, List<object>> parentToChildren,
            Dictionary<object, EntityEntry> entitiesById,
            HashSet<object> visited,
            List<EntityEntry> result)
        {
            if (visited.Contains(nodeId))
                return;

            visited.Add(nodeId);
            // Child ids always have an entry, but a root id is checked anyway because the lookup
            // is shared by every call.
            if (entitiesById.TryGetValue(nodeId, out var entry))
                result.Add(entry);

            if (parentToChildren.TryGetValue(nodeId, out var children))
            {
                foreach (var child in children)
                    VisitTopDown(child, parentToChildren, entitiesById, visited, result);
            }
        }
    }
}
