/*
 * Turns the pending inserts, updates and deletes of syncable entities in a CoreDbContext into sync
 * queue rows added to that same context. TrackChanges picks each entity's sync direction, from its
 * type options or a type-specific resolver. Depending on whether this installation is a client, a
 * host or both, it hands the entry to AddClientOutboundChange, AddHostChange or both. Each of
 * these builds its row through CreateSyncChangeEntry and adds it to a DbSet, so the row is written
 * by the next save on the context.
 */
using Sylenix.Observable.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Modules.SyncQueueing.DirectionResolution;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding;
using QualaNor.Modules.SyncQueueing.Extensions;
using QualaNor.Modules.SyncQueueing.Interfaces;
using QualaNor.Modules.SyncQueueing.Options;
using QualaNor.SensorTypes;
using System;
using System.Linq;

namespace QualaNor.Modules.SyncQueueing;

public class SyncChangeTracker
{
    public SyncChangeTracker(CoreDbContext dbContext, SyncChangeTrackerOptions options)
    {
        this.dbContext = dbContext ?? throw new ArgumentNullException(nameof(dbContext));
        Options = options ?? throw new ArgumentNullException(nameof(options));
    }

    public SyncChangeTrackerOptions Options { get; init; }

    private readonly CoreDbContext dbContext;

    public void TrackChanges()
    {
        // If auto-detection is off in the options, or the installation is neither client nor host,
        // nothing is queued.
        if (Options.AutoDetectChangesEnabled)
        {
            var syncRoleReader = dbContext.GetService<ISyncRoleReader>();
            if (syncRoleReader.IsClient() || syncRoleReader.IsHost())
            {
                // Unchanged and Detached entries are dropped, so only entries a save would write
                // are considered.
                var newOrModifiedOrDeletedEntityEntries = dbContext.ChangeTracker.Entries()
                    .Where(m => m.State == EntityState.Added ||
                                m.State == EntityState.Modified ||
                                m.State == EntityState.Deleted);

                var syncableEntries = newOrModifiedOrDeletedEntityEntries
                    .Where(m => m.Entity is ISyncableEntity)
                    .ApplySyncOrdering();

                var syncEntryKeyBuilderFactory = dbContext.GetService<ISyncEntryKeyBuilderFactory>();

                foreach (var entry in syncableEntries)
                {
                    // Every syncable entity type needs sync options. A type without them throws
                    // and stops the loop: rows already added in this call stay in the context, and
                    // later entries are not queued.
                    var entityTypeOptions = DatabaseSyncOptions.Default.ForEntityType(entry.Metadata) ??
                                             throw new InvalidOperationException(
                                                 $"No sync options found for entity type {entry.Metadata.ClrType.FullName}.");

                    var entryChangeType = MapEntityStateToChangeType(entry.State);

                    // The configured direction is the default. The three types below replace it
                    // with a direction worked out from the entry itself, and the last two also
                    // consult the context.
                    var syncDirection = entityTypeOptions.Direction;
                    if (entry.Entity is IssueReturnRecord)
                    {
                        syncDirection = new IssueReturnSyncDirectionResolver()
                            .GetSyncDirection(entry);
                    }
                    else if (entry.Entity is AssetStateRelationship)
                    {
                        syncDirection = new AssetStateRelationshipSyncDirectionResolver()
                            .GetSyncDirection(entry, dbContext);
                    }
                    else if (entry.Entity is SensorResult)
                    {
                        syncDirection = new SensorResultSyncDirectionResolver()
                            .GetSyncDirection(entry, dbContext);
                    }

                    // The two role checks are independent, so a client-and-host installation can
                    // queue one entry twice. For example, a TwoWay entry there yields an outbound
                    // row and a host history row, but a OneWayToHost entry yields only the
                    // outbound row.
                    if (syncRoleReader.IsClient())
                    {
                        if (syncDirection is SyncDirection.TwoWay or SyncDirection.OneWayToHost)
                        {
                            AddClientOutboundChange(entry, entryChangeType);
                        }
                    }

                    if (syncRoleReader.IsHost())
                    {
                        if (syncDirection is SyncDirection.TwoWay or SyncDirection.OneWayToClient)
                        {
                            AddHostChange(entry, entryChangeType);
                        }
                    }
                }
            }
        }
    }


    public void AddClientOutboundChange(EntityEntry entityEntry, ChangeType changeType)
    {
        var entryOutboundChange = this.CreateSyncChangeEntry<OutboundClientChangeEntry>(entityEntry, changeType);
        this.dbContext.SyncClientOutboundQueue.Add(entryOutboundChange);
    }

    public void AddHostChange(EntityEntry entry, ChangeType changeType)
    {
        var entryHistoricChange = this.CreateSyncChangeEntry<HostChangeEntry>(entry, changeType);
        this.dbContext.SyncHostChangeHistory.Add(entryHistoricChange);
    }


    private T CreateSyncChangeEntry<T>(EntityEntry entityEntry, ChangeType changeType) where T : SyncChangeEntryBase, new()
    {
        // The cast holds when the entry comes from TrackChanges, which passes only ISyncableEntity
        // entries. A caller of the public Add methods who passes any other entity gets an
        // InvalidCastException here.
        var syncableEntity = (ISyncableEntity)entityEntry.Entity;

        var syncEntryKeyBuilderFactory = dbContext.GetService<ISyncEntryKeyBuilderFactory>();

        var syncChangeEntry = syncableEntity.CreateSyncChangeEntry<T>(dbContext,
                                                                             syncEntryKeyBuilderFactory, changeType);
        // Added after the context dated this save's entities, so it is dated here: preparing the
        // queued sync drops only what was queued before the last periodic sync started.
        syncChangeEntry.DateCreated = DateTimeOffset.UtcNow;

        // Only host history rows get the originator id from Options; client outbound rows are
        // returned as built.
        if (syncChangeEntry is HostChangeEntry hostChangeEntry)
        {
            hostChangeEntry.SyncClientOriginatorId = this.Options.SyncClientOriginatorId;
        }

        return syncChangeEntry;
    }

    /// <summary>
    /// Any state other than Deleted or Added maps to Update; TrackChanges passes only Added,
    /// Modified and Deleted.
    /// </summary>
    private static ChangeType MapEntityStateToChangeType(EntityState state)
    {
        return state switch
        {
            EntityState.Deleted => ChangeType.Delete,
            EntityState.Added => ChangeType.Insert,
            _ => ChangeType.Update
        };
    }


}
