/*
 * Synchronises one Entity Framework Core entity type between a client and a host, working against
 * a single CoreDbContext. GetChanges and CountChanges read new and modified rows from the entity
 * set and deletions from the change history, within a time window, skipping changes made by the
 * requesting source. Sync pairs client entries with host entries, applies client-only changes to
 * this context, settles conflicts through overridable handlers, and returns the entries the client
 * must apply. HandleResponse applies those returned entries on the receiving side. Each entry or
 * pair runs in its own transaction, and failures are collected per entry rather than stopping the
 * batch, while IncludeDeleted is switched on around lookups and reset in finally blocks.
 */
using Sylenix.Json;
using Sylenix.Logging;
using Sylenix.Observable.Interfaces;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Sync.Extensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace QualaNor.Core.Sync.Processors.Abstractions.Generic;

public abstract class DbSetSyncProcessor<TEntity> : DbSetSyncProcessor
    where TEntity : class, ISyncableEntity
{
    /// <summary>
    /// Expression-bodied, so LogHelper.GetLogger is called again on every use of log rather than
    /// cached in a field.
    /// </summary>
    private static ILogger log => LogHelper.GetLogger<DbSetSyncProcessor<TEntity>>();

    protected readonly CoreDbContext db;
    protected readonly SyncComparer<TEntity> comparer;

    protected DbSetSyncProcessor(CoreDbContext dbContext)
    {
        db = dbContext ?? throw new ArgumentNullException(nameof(dbContext));
        // EntityType reads db.Model, so db must be assigned before the comparer is built.
        comparer = new SyncComparer<TEntity>(EntityType);
    }

    /// <summary>
    /// With throwIfNotFound false, a type the model does not map yields null instead of an
    /// exception.
    /// </summary>
    public override IEntityType EntityType => db.Model.FindEntityType(EntityClrType, throwIfNotFound: false)!;

    public override Type EntityClrType => typeof(TEntity);

    protected abstract IQueryable<TEntity> DbSet { get; }

    protected abstract ISyncEqualityComparer<TEntity> EntityComparer { get; }

    /// <summary>
    /// A new pairer is created on each access, always built over the current EntityComparer.
    /// </summary>
    protected virtual ISyncEntryPairer<TEntity> SyncEntryPairer => new SyncEntryPairer<TEntity>(EntityComparer);

    /// <summary>
    /// Applies entries produced by a host Sync call. Every entry must be an
    /// ISyncEntry&lt;TEntity&gt;, because the cast happens during enumeration, outside the try.
    /// </summary>
    public override IReadOnlyCollection<SyncFailure> HandleResponse(Guid? syncSourceId, IReadOnlyCollection<ISyncEntry> entries)
    {
        var failures = new List<SyncFailure>();

        foreach (var entry in entries.Cast<ISyncEntry<TEntity>>())
        {
            // Built before the work runs so the catch only has to fill in Reason. ClientEntry is
            // null and IsHostFailure is false because this side is the receiver.
            var failure = new SyncFailure
            {
                EntityClrType = typeof(TEntity),
                SyncEntryPair = new SyncEntryPair<TEntity>
                {
                    ClientEntry = null,
                    HostEntry = entry
                },
                IsHostFailure = false
            };

            try
            {
                // Each entry gets its own transaction, so a failing entry is recorded and the loop
                // continues with the next one.
                db.ExecuteTransaction(() =>
                {
                    ProcessResponseEntry(syncSourceId, entry);
                });
            }
            catch (Exception e)
            {
                failure.Reason = e.GetDisplayMessage();
                failures.Add(failure);
            }
        }

        return failures;
    }

    protected virtual void ProcessResponseEntry(Guid? syncSourceId, ISyncEntry<TEntity> entry)
    {
        if (entry.ChangeType == SyncChangeType.Delete)
        {
            DeleteEntity(entry);
        }
        else
        {
            AddOrUpdateEntity(entry);
        }

        // Saving per entry keeps each change inside the transaction opened for it in
        // HandleResponse.
        db.SyncSaveChanges(syncSourceId);
    }

    public override DbSetSyncResponse Sync(Guid? syncSourceId, IReadOnlyCollection<ISyncEntry> clientEntries, IReadOnlyCollection<ISyncEntry> hostEntries)
    {
        var responseEntries = new List<ISyncEntry>();
        var failures = new List<SyncFailure>();

        var typedClientEntries = clientEntries.Cast<ISyncEntry<TEntity>>();
        var typedHostEntries = hostEntries.Cast<ISyncEntry<TEntity>>();
        // The casts are lazy, so a wrongly typed entry only throws when the pairer enumerates it.
        var pairedEntries = SyncEntryPairer.Pair(typedClientEntries, typedHostEntries);

        foreach (var pair in pairedEntries)
        {
            // EF Core requires a user-started transaction to run inside the execution strategy's
            // Execute when a retrying strategy is configured, so the whole pair is one retryable
            // unit.
            db.Database.CreateExecutionStrategy().Execute(() =>
            {
                using var transaction = db.Database.BeginTransaction();

                var failure = new SyncFailure
                {
                    EntityClrType = typeof(TEntity),
                    SyncEntryPair = pair,
                    IsHostFailure = true
                };

                try
                {
                    // ProcessPair may stage client changes in this context. A non-null result is
                    // what the client must apply in turn.
                    var entry = ProcessPair(pair.ClientEntry, pair.HostEntry);
                    if (entry != null)
                    {
                        responseEntries.Add(entry);
                    }

                    db.SyncSaveChanges(syncSourceId);
                    transaction.Commit();
                }
                catch (Exception e)
                {
                    // Rollback alone leaves the staged entities in the change tracker, so the
                    // tracker is cleared to keep them out of the next pair's SyncSaveChanges.
                    transaction.Rollback();
                    db.ChangeTracker.Clear();
                    failure.Reason = e.GetDisplayMessage();
                    failures.Add(failure);
                }
            });
        }

        var response = new DbSetSyncResponse
        {
            Entries = responseEntries,
            Failures = failures
        };

        return response;
    }

    /// <summary>
    /// Processes a pair of client and host entries for the same entity.
    /// </summary>
    /// <param name="clientEntry">The entry from the client data source.</param>
    /// <param name="hostEntry">The entry from the host data source.</param>
    /// <returns>An entry that describes how the client should sync itself with the host if necessary.</returns>
    protected virtual ISyncEntry<TEntity>? ProcessPair(ISyncEntry<TEntity>? clientEntry, ISyncEntry<TEntity>? hostEntry)
    {
        // The result stays null for client-only changes and whenever both entries exist but either
        // one is a Delete, so those pairs change nothing and send nothing back.
        ISyncEntry<TEntity>? entry = null!;

        if (clientEntry == null)
        {
            // Changed only on the host
            entry = hostEntry;
        }
        else if (hostEntry == null)
        {
            // Changed only on the client
            if (clientEntry.ChangeType == SyncChangeType.Delete)
            {
                // A client-only delete or add/update is applied to this context, and no response
                // entry is needed because the client already has the change.
                DeleteEntity(clientEntry);
            }
            else
            {
                AddOrUpdateEntity(clientEntry);
            }
        }
        else if (clientEntry.ChangeType != SyncChangeType.Delete && hostEntry.ChangeType != SyncChangeType.Delete)
        {
            // Both sides created or modified the same paired entity, so the choice goes to one of
            // the four overridable conflict handlers.
            if (clientEntry.ChangeType == SyncChangeType.New && hostEntry.ChangeType == SyncChangeType.New)
            {
                entry = OnNewNewConflict(clientEntry, hostEntry);
            }
            else if (clientEntry.ChangeType == SyncChangeType.Modify && hostEntry.ChangeType == SyncChangeType.New)
            {
                entry = OnModifyNewConflict(clientEntry, hostEntry);
            }
            else if (clientEntry.ChangeType == SyncChangeType.New && hostEntry.ChangeType == SyncChangeType.Modify)
            {
                entry = OnNewModifyConflict(clientEntry, hostEntry);
            }
            else if (clientEntry.ChangeType == SyncChangeType.Modify && hostEntry.ChangeType == SyncChangeType.Modify)
            {
                entry = OnModifyModifyConflict(clientEntry, hostEntry);
            }
            else
            {
                // Reached only when a ChangeType other than New or Modify appears on either side.
                // The exception fails just this pair.
                throw new NotSupportedException($"Synchronizing a conflict where the client entity is '{clientEntry.ChangeType}' when the host entity is '{hostEntry.ChangeType}' is not supported.");
            }
        }

        return entry;
    }

    /// <summary>
    /// Common projection for both change queries. Entity is null for deletions, while EntityId is
    /// always set.
    /// </summary>
    protected class ChangeEntry
    {
        public SyncChangeType ChangeType { get; set; }
        public TEntity? Entity { get; set; }
        public Guid EntityId { get; set; }
    }

    /// <summary>
    /// An iterator, so nothing runs until enumeration starts. IncludeDeleted stays true until
    /// enumeration ends or the enumerator is disposed. New and modified entries are yielded before
    /// deletions, and AsNoTracking keeps the returned entities out of the change tracker.
    /// </summary>
    public override IEnumerable<ISyncEntry> GetChanges(Guid? syncSourceId, DateTimeOffset? from, DateTimeOffset to)
    {
        db.IncludeDeleted = true;

        try
        {
            var newAndModifiedQuery = GetNewAndModifiedQuery(syncSourceId, from, to).AsNoTracking();
            var deletedQuery = GetDeletedQuery(syncSourceId, from, to).AsNoTracking();

            foreach (var e in newAndModifiedQuery)
            {
                var syncEntry = CreateSyncEntry(e.Entity!, e.ChangeType);

                yield return syncEntry;
            }

            foreach (var e in deletedQuery)
            {
                var syncEntry = CreateSyncEntry(e.EntityId, null, SyncChangeType.Delete);

                yield return syncEntry;
            }
        }
        finally
        {
            db.IncludeDeleted = false;
        }
    }

    /// <summary>
    /// Uses the same queries as GetChanges but counts on the server. ToArray and Count run inside
    /// the try, so they execute before IncludeDeleted is reset. A change type with no group counts
    /// as 0.
    /// </summary>
    public override TableSyncSummary CountChanges(Guid? syncSourceId, DateTimeOffset? from, DateTimeOffset to)
    {
        db.IncludeDeleted = true;

        try
        {
            var newAndModifiedQuery = GetNewAndModifiedQuery(syncSourceId, from, to);
            var newAndModifiedGrouping = newAndModifiedQuery
                .GroupBy(m => m.ChangeType)
                .Select(m => new
                {
                    m.Key,
                    Count = m.Count()
                })
                .ToArray();
            var deletedQuery = GetDeletedQuery(syncSourceId, from, to);

            var summary = new TableSyncSummary
            {
                SyncProcessorFullName = FullName,
                EntityClrTypeFullName = EntityClrType.FullName!,
                AddedCount = newAndModifiedGrouping.FirstOrDefault(m => m.Key == SyncChangeType.New)?.Count ?? 0,
                ModifiedCount = newAndModifiedGrouping.FirstOrDefault(m => m.Key == SyncChangeType.Modify)?.Count ?? 0,
                DeletedCount = deletedQuery.Count()
            };

            return summary;
        }
        finally
        {
            db.IncludeDeleted = false;
        }
    }

    /// <summary>
    /// Gets a query that includes only the added and modified records between the defined <paramref name="from"/>
    /// and <paramref name="to"/>.
    /// </summary>
    /// <param name="from">The from date to include. If null, includes everything up to <paramref name="to"/>.</param>
    /// <param name="to">The to date to include.</param>
    /// <param name="syncSourceId">The id of the sync source to exclude from the query.</param>
    protected virtual IQueryable<ChangeEntry> GetNewAndModifiedQuery(Guid? syncSourceId, DateTimeOffset? from, DateTimeOffset to)
    {
        // A null from or default(DateTimeOffset) means there is no lower bound, so everything up
        // to to is included.
        bool hasFromValue = from.HasValue && from != default;

        // The window is (from, to]. For example, with from 10:00 and to 11:00, a row modified at
        // 10:00 is excluded and one modified at 11:00 is included.
        var query = DbSet
            .Where(m => m.DateSyncModified <= to);

        if (hasFromValue)
        {
            query = query
                .Where(m => from!.Value < m.DateSyncModified);
        }

        if (syncSourceId != null)
        {
            // Rows last modified by the requesting source are left out, so its own changes are not
            // sent back to it.
            query = query
                .Where(m => m.SyncSourceModifiedId != syncSourceId.Value);
        }

        // A row counts as New when it was created inside the window and not by the requesting
        // source, and as Modify otherwise. For example, with source S and from 10:00, a row
        // created by T at 10:15 is New, while rows created by S, or by T at 09:00, are Modify.
        // With no source and no from, every row is New. Results are ordered oldest modification
        // first.
        var finalQuery = query
            .Select(entity => new ChangeEntry
            {
                Entity = entity,
                EntityId = entity.ID,
                ChangeType = ((syncSourceId == null || (syncSourceId != entity.SyncSourceCreatedId && entity.DateSyncCreated <= to)) && (!hasFromValue || from!.Value < entity.DateSyncCreated))
                    ? SyncChangeType.New
                    : SyncChangeType.Modify
            })
            .OrderBy(m => m.Entity!.DateSyncModified);

        return finalQuery;
    }

    /// <summary>
    /// Gets a query that includes only the deleted records between the defined <paramref name="from"/>
    /// and <paramref name="to"/>.
    /// </summary>
    /// <param name="from">The from date to include. If null, includes everything up to <paramref name="to"/>.</param>
    /// <param name="to">The to date to include.</param>
    /// <param name="syncSourceId">The id of the sync source requesting the changes.</param>
    protected virtual IQueryable<ChangeEntry> GetDeletedQuery(Guid? syncSourceId, DateTimeOffset? from, DateTimeOffset to)
    {
        bool hasFromValue = from.HasValue && from != default;

        // History rows store the concrete CLR type name, so names of derived types are matched
        // along with TEntity's own.
        var derivedTypeNames = EntityType.GetDerivedTypes()
            .Select(m => m.ClrType.FullName!)
            .Prepend(EntityClrType.FullName!);

        // Deletions come from ChangeHistory because removed rows are no longer read from the
        // entity set. syncSourceId plays no part in this filter.
        var deletionQuery = db.ChangeHistory
            .Where(m => m.ChangeType == DbModels.ChangeType.Delete
                && derivedTypeNames.Contains(m.EntityClrTypeFullName)
                && m.Timestamp <= to);

        if (hasFromValue)
        {
            deletionQuery = deletionQuery
                .Where(m => from!.Value < m.Timestamp);
        }

        // Sorted by timestamp so deletions are replayed in the order they happened.
        var finalQuery = deletionQuery
            .OrderBy(m => m.Timestamp)
            .Select(entry => new ChangeEntry
            {
                Entity = null,
                EntityId = entry.EntityId,
                ChangeType = SyncChangeType.Delete
            });

        return finalQuery;
    }

    protected ISyncEntry<TEntity> CreateSyncEntry(TEntity entity, SyncChangeType changeType)
    {
        return CreateSyncEntry(entity.ID, entity, changeType);
    }

    protected virtual ISyncEntry<TEntity> CreateSyncEntry(Guid entityId, TEntity? entity, SyncChangeType changeType)
    {
        // For deletions the entity is null, so GetEntityKey receives null here.
        var entityKey = EntityComparer.GetEntityKey(entity);
        var syncEntry = new SyncEntry<TEntity>(entityId, entity, entityKey, changeType)
        {
            SyncProcessorFullName = FullName
        };

        return syncEntry;
    }

    /// <summary>
    /// Only New and Modify are accepted. Delete entries must go through DeleteEntity instead.
    /// </summary>
    protected virtual void AddOrUpdateEntity(ISyncEntry<TEntity> entry)
    {
        switch (entry.ChangeType)
        {
            case SyncChangeType.New:
                AddEntity(entry);
                break;
            case SyncChangeType.Modify:
                UpdateEntity(entry);
                break;
            default:
                throw new NotSupportedException($"Synchronizing entity entries of type '{entry.ChangeType}' is not supported.");
        }
    }

    /// <summary>
    /// Adding is idempotent: if the ID already exists, a warning is logged and nothing is added,
    /// with no exception.
    /// </summary>
    protected virtual void AddEntity(ISyncEntry<TEntity> entry)
    {
        bool exists = DbSet.Any(e => e.ID == entry.EntityId);

        if (exists == false)
        {
            log.Debug(m => m("Adding a new entity of type {0} with ID '{1}'. (entry.Entity.ID: {2})", typeof(TEntity).Name, entry.EntityId, entry.Entity!.ID));

            db.Add(entry.Entity);
        }
        else
        {
            log.Warn(m => m("Attempted to add a new entity of type {0} with ID '{1}', but an entity with this ID already exists.", typeof(TEntity).Name, entry.EntityId));
        }
    }

    /// <summary>
    /// A missing row is not an error; it is only logged. IncludeDeleted is true just for the lookup
    /// and is reset in finally.
    /// </summary>
    protected virtual void DeleteEntity(ISyncEntry<TEntity> entry)
    {
        try
        {
            db.IncludeDeleted = true;
            var dbEntity = DbSet
                .FirstOrDefault(m => m.ID == entry.EntityId);

            if (dbEntity != null)
            {
                log.Debug(m => m("Deleting an existing entity of type {0} with ID '{1}'.", typeof(TEntity).Name, entry.EntityId));

                db.Remove(dbEntity);
            }
            else
            {
                log.Debug(m => m("Unable to delete an existing entity of type {0} with ID '{1}', because it doesn't exist.", typeof(TEntity).Name, entry.EntityId));
            }
        }
        finally
        {
            db.IncludeDeleted = false;
        }
    }

    /// <summary>
    /// Throws when the target row is missing, which fails the whole entry or pair. When the
    /// incoming entity carries a different ID, the row is replaced, unless that ID is already
    /// taken. Otherwise the values are copied onto the tracked row.
    /// </summary>
    protected virtual void UpdateEntity(ISyncEntry<TEntity> entry)
    {
        try
        {
            log.Debug(m => m("Updating an existing entity of type {0} with ID '{1}'.", typeof(TEntity).Name, entry.EntityId));

            db.IncludeDeleted = true;
            var dbEntity = DbSet
                .FirstOrDefault(m => m.ID == entry!.EntityId);

            if (dbEntity == null)
            {
                throw new NullReferenceException($"Unable to update entity. {EntityClrType.Name} entity with ID '{entry.EntityId}' could not be found.");
            }

            if (entry.EntityId != entry.Entity!.ID)
            {
                log.Debug(m => m("Replacing an existing entity of type {0}. Existing ID is '{1}' and the new ID is '{2}'.", typeof(TEntity).Name, dbEntity.ID, entry.Entity!.ID));

                if (DbSet.Any(m => m.ID == entry.Entity!.ID))
                {
                    throw new NullReferenceException($"Unable to replace entity with ID '{dbEntity.ID}' for entity with with ID '{entry.Entity!.ID}'. {EntityClrType.Name} entity with ID '{entry.Entity!.ID}' already exists.");
                }
                // Reached, for example, from the new-new handler's entries, where EntityId is the
                // client's ID and Entity.ID is the host's.
                db.Replace(dbEntity, entry.Entity);
            }
            else
            {
                log.Debug(m => m("Updating an existing entity of type {0} with ID '{1}'.", typeof(TEntity).Name, entry.EntityId));

                // Uses the runtime type's metadata so properties declared on a derived type are
                // also copied.
                var runtimeType = dbEntity.GetType();
                var runtimeEntityType = db.Model.FindEntityType(runtimeType);
                var runtimeProperties = runtimeEntityType.GetProperties().Select(m => m.PropertyInfo);

                foreach (var prop in runtimeProperties)
                {
                    // Properties without a PropertyInfo, such as shadow properties, are skipped.
                    if (prop != null)
                    {
                        var value = prop.GetValue(entry.Entity);

                        prop.SetValue(dbEntity, value);
                    }
                }
            }
        }
        finally
        {
            db.IncludeDeleted = false;
        }
    }

    /// <summary>
    /// Both sides created the same logical entity, possibly with different IDs. For example, client
    /// row A and host row B produce a copy of the host entry with EntityId A, Entity.ID B and
    /// change type Modify, so the client's UpdateEntity finds A and replaces it with B.
    /// </summary>
    protected virtual ISyncEntry<TEntity>? OnNewNewConflict(ISyncEntry<TEntity> clientEntry, ISyncEntry<TEntity> hostEntry)
    {
        log.Trace(m => m("New-new conflict detected. Client Entity - {0}. Host Entity - {1}", clientEntry.ToDebugString(), hostEntry.ToDebugString()));

        // Copied so the host entry held in the pair, which is also referenced by any failure
        // record, is not mutated.
        var entry = JsonCopier.Copy(hostEntry);
        entry.EntityId = clientEntry.EntityId;
        entry.ChangeType = SyncChangeType.Modify;

        return entry;
    }

    /// <summary>
    /// Returns no entry and applies nothing, so for this pair each side keeps its own version.
    /// </summary>
    protected virtual ISyncEntry<TEntity>? OnModifyNewConflict(ISyncEntry<TEntity> clientEntry, ISyncEntry<TEntity> hostEntry)
    {
        log.Trace(m => m("Modify-new conflict detected. Client Entity - {0}. Host Entity - {1}", clientEntry.ToDebugString(), hostEntry.ToDebugString()));

        return null!;
    }

    protected virtual ISyncEntry<TEntity>? OnNewModifyConflict(ISyncEntry<TEntity> clientEntry, ISyncEntry<TEntity> hostEntry)
    {
        log.Trace(m => m("New-modify conflict detected. Client Entity - {0}. Host Entity - {1}", clientEntry.ToDebugString(), hostEntry.ToDebugString()));

        return null!;
    }

    /// <summary>
    /// Equivalent entities need no action and yield null. When they differ, the host wins: its
    /// entry is returned unchanged and the client's modification is not applied here.
    /// </summary>
    protected virtual ISyncEntry<TEntity>? OnModifyModifyConflict(ISyncEntry<TEntity> clientEntry, ISyncEntry<TEntity> hostEntry)
    {
        ISyncEntry<TEntity> entry = null!;

        var isClientHostEquivalent = comparer.AreSyncEquivalent(clientEntry.Entity, hostEntry.Entity);

        if (isClientHostEquivalent)
        {
            log.Trace(m => m("Modify-modify conflict detected. Both the client and host entities are equivalent, so no merging is necessary. Client Entity - {0}. Host Entity - {1}", clientEntry.ToDebugString(), hostEntry.ToDebugString()));
        }
        else
        {
            log.Trace(m => m("Modify-modify conflict detected. The client and host entities are different, so the client entity will be ovewritten with the host entity. Client Entity - {0}. Host Entity - {1}", clientEntry.ToDebugString(), hostEntry.ToDebugString()));

            entry = hostEntry;
        }

        return entry;
    }
}
