/*
 * Orders zones by their depth in the parent hierarchy and then by ID, so shallower zones come
 * before deeper ones. Apply first reloads a non-null reference zone from the same query with its
 * ancestor chain included, then passes it to the base keyset pagination, so the depth of the
 * reference is computed from loaded parents.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using MR.EntityFrameworkCore.KeysetPagination;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Ordering.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Ordering.EntityOrderers;

public sealed class ZoneOrderer 
    : EntityOrderer<Zone> {
    /// <summary>
    /// Depth is the count of non-null Parent links, capped at 10. A zone whose parent has no parent
    /// yields 1, and any zone with ten or more ancestors yields 10, so such zones tie on depth and
    /// fall back to ID order.
    /// </summary>
    private static readonly Expression<Func<Zone, int>> PARENT_COUNT_SELECTOR = zone =>
        zone.Parent == null ? 0 :
        zone.Parent.Parent == null ? 1 :
        zone.Parent.Parent.Parent == null ? 2 :
        zone.Parent.Parent.Parent.Parent == null ? 3 :
        zone.Parent.Parent.Parent.Parent.Parent == null ? 4 :
        zone.Parent.Parent.Parent.Parent.Parent.Parent == null ? 5 :
        zone.Parent.Parent.Parent.Parent.Parent.Parent.Parent == null ? 6 :
        zone.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent == null ? 7 :
        zone.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent == null ? 8 :
        zone.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent == null ? 9 :
        10;

    protected override KeysetPaginationBuilder<Zone> ConfigureKeysetPagination(KeysetPaginationBuilder<Zone> builder) {
        builder = builder.Ascending(PARENT_COUNT_SELECTOR);

        return base.ConfigureKeysetPagination(builder);
    }

    public override IQueryable<Zone> Apply(IQueryable<Zone> source, Zone reference = null) {
        if (reference is not null) {
            // Reloaded so the reference carries its ancestors; with Parent left unloaded, the
            // depth selector would read the reference as depth 0.
            reference = LoadReferenceWithHierarchy(source, reference);
        } 

        return base.Apply(source, reference);
    }

    private static Zone LoadReferenceWithHierarchy(IQueryable<Zone> source, Zone reference) {
        var result = source;

        // A zone without a ParentId has depth 0 without loading anything, so the includes are
        // skipped.
        if (reference.ParentId is not null) {
            // The include chain reaches at least as deep as the selector's ten Parent steps, so
            // every level the selector tests is loaded.
            result = result
                .Include(zone => zone.Parent)
                .Include(zone => zone.Parent.Parent)
                .Include(zone => zone.Parent.Parent.Parent)
                .Include(zone => zone.Parent.Parent.Parent.Parent)
                .Include(zone => zone.Parent.Parent.Parent.Parent.Parent)
                .Include(zone => zone.Parent.Parent.Parent.Parent.Parent.Parent)
                .Include(zone => zone.Parent.Parent.Parent.Parent.Parent.Parent.Parent)
                .Include(zone => zone.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent)
                .Include(zone => zone.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent)
                .Include(zone => zone.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent)
                .Include(zone => zone.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent);
        }

        // Single throws if the reference's ID is not found in source, including when the source's
        // own filters exclude it.
        return result.Single(zone => zone.ID == reference.ID);
    }
}
