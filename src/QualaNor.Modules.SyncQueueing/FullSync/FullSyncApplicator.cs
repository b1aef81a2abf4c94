/*
 * Rebuilds sync queues from scratch by reading every configured entity type in dependency order
 * and writing one Update change entry per row. RebuildClientOutboundQueue empties the whole client
 * outbound queue and refills it from types synced toward the host. BuildFullSyncQueueForClient
 * empties one client's full sync entries, records the current highest host change number on that
 * client, and refills from types synced toward the client. Both page through each type with a
 * reader from the factory, passing the last entity of the previous chunk as the reference, and
 * stop when a read comes back empty. Each chunk is converted and saved in its own authorization
 * scope and DbContext.
 */
using System.Diagnostics;

using Sylenix.Logging;
using Sylenix.Observable.Interfaces;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Sync.Extensions;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding;
using QualaNor.Modules.SyncQueueing.Extensions;
using QualaNor.Modules.SyncQueueing.Options;

namespace QualaNor.Modules.SyncQueueing.FullSync;

/// <summary>
/// The primary constructor parameters are copied into the null-checked fields below, so a null
/// dependency makes construction throw ArgumentNullException.
/// </summary>
public class FullSyncApplicator(
    IDbSetReaderFactory dbSetReaderFactory,
    IServiceScopeFactory serviceScopeFactory,
    ISyncEntryKeyBuilderFactory keyBuilderFactory) : IFullSyncApplicator
{
    /// <summary>
    /// The expression body fetches the logger from LogHelper on every access instead of caching it.
    /// </summary>
    private static ILogger log =>
        LogHelper.GetLogger<FullSyncApplicator>();

    /// <summary>
    /// This is the page size passed to every ReadNextChunk call, and so the largest number of
    /// entities one read asks for.
    /// </summary>
    public int ChunkSize { get; init; } =
        1000;

    private readonly IServiceScopeFactory serviceScopeFactory =
        serviceScopeFactory ??
        throw new ArgumentNullException(nameof(serviceScopeFactory));

    private readonly IDbSetReaderFactory dbSetReaderFactory =
        dbSetReaderFactory ??
        throw new ArgumentNullException(nameof(dbSetReaderFactory));

    private readonly ISyncEntryKeyBuilderFactory keyBuilderFactory =
        keyBuilderFactory ??
        throw new ArgumentNullException(nameof(keyBuilderFactory));

    /// <summary>
    /// This overload runs the rebuild with DatabaseSyncOptions.Default.
    /// </summary>
    public Task RebuildClientOutboundQueue(
        Guid domainId,
        CancellationToken cancellationToken) =>
        RebuildClientOutboundQueue(
            domainId,
            DatabaseSyncOptions.Default,
            cancellationToken);

    public async Task RebuildClientOutboundQueue(
        Guid domainId,
        DatabaseSyncOptions syncOptions,
        CancellationToken cancellationToken)
    {
        log.Info(m => m("Rebuilding client outbound queue for domain {0}...", domainId));

        var stopwatch =
            Stopwatch.StartNew();

        // This is declared outside the using block so the resolved types outlive the first scope,
        // whose context is disposed before paging starts.
        IEntityType[] oneWayToHostEntityTypes;

        // The first scope only deletes the old queue and resolves entity types against the model;
        // every batch later gets its own scope.
        using (var serviceScope = serviceScopeFactory.CreateAuthScope(AuthContext.GetFullDomainAccess(domainId)))
        {
            var dbContext = serviceScope.ServiceProvider.GetService<CoreDbContext>();

            // ExecuteDelete below runs immediately as one set-based statement and does not go
            // through the change tracker or SaveChanges.
            dbContext.ChangeTracker.AutoDetectChangesEnabled = false;

            // Clear the outbound queue for the client before rebuilding it.
            dbContext.SyncClientOutboundQueue.ExecuteDelete();

            // FullSync entities in order of dependency.
            oneWayToHostEntityTypes = syncOptions.Options
                .Where(m =>
                    m.Direction is
                        SyncDirection.OneWayToHost or
                        SyncDirection.TwoWay)
                .Select(m => dbContext.Model.FindEntityType(m))
                .Where(m =>
                    m is not null &&
                    !m.IsOwned())
                .OrderByDependency()
                .ToArray();
        }

        // Paging restarts for each type with a null reference, so reads of one type never continue
        // from an entity of another.
        foreach (var entityType in oneWayToHostEntityTypes!)
        {
            ISyncableEntity? reference = null;
            IReadOnlyCollection<ISyncableEntity> chunk = [];

            do
            {
                // The factory is asked again on every page, keyed by the entity type.
                var reader = dbSetReaderFactory.GetOrCreate(entityType);

                var fetchedChunk = await reader.ReadNextChunk(
                    domainId,
                    entityType,
                    SyncOperationDirection.ClientToHost,
                    reference,
                    ChunkSize,
                    cancellationToken
                ).ConfigureAwait(false);

                // The loop condition and the batch lambda both read this variable, so it must hold
                // the current chunk before either uses it.
                chunk = fetchedChunk;

                if (chunk.Count != 0)
                {
                    // If the reader returns at most ChunkSize rows after the reference, 2500 rows
                    // with ChunkSize 1000 take reads of 1000, 1000 and 500, plus a fourth, empty
                    // read that ends the loop.
                    reference = chunk.Last();

                    log.Debug(m => m(
                        "Processing batch of {0} entries of type {1} for domain {2}...",
                        chunk.Count,
                        entityType.ClrType.Name,
                        domainId));

                    var batchStopwatch =
                        Stopwatch.StartNew();

                    // The lambda captures chunk but runs synchronously inside SaveBatchInNewScope,
                    // so it always sees the chunk just read. If saving throws, earlier batches
                    // stay committed because each one was saved by its own context.
                    SaveBatchInNewScope(
                        domainId,
                        batchDbContext =>
                        {
                            // Create change entries and add to the outbound client queue.
                            var outboundEntries = CreateSyncChangeEntries<OutboundClientChangeEntry>(chunk, batchDbContext);

                            batchDbContext.SyncClientOutboundQueue.AddRange(outboundEntries);
                        });

                    batchStopwatch.Stop();

                    log.Debug(m => m(
                        "Processed batch of {0} entries of type {1} for domain {2} in {3:0.00}ms.",
                        chunk.Count,
                        entityType.ClrType.Name,
                        domainId,
                        batchStopwatch.Elapsed.TotalMilliseconds));
                }
            }
            while (chunk.Count != 0);

            reference = null;
        }

        stopwatch.Stop();

        log.Info(m => m("Rebuilt client outbound queue for domain {0} in {1:0.00} seconds.", domainId, stopwatch.Elapsed.TotalSeconds));
    }

    public Task BuildFullSyncQueueForClient(
        Guid domainId,
        SyncClient syncClient,
        CancellationToken cancellationToken) =>
        BuildFullSyncQueueForClient(
            domainId,
            syncClient,
            DatabaseSyncOptions.Default,
            cancellationToken);

    /// <summary>
    /// This builds the same kind of paged queue as the rebuild, but for one client, using the
    /// HostToClient read direction and types synced toward the client.
    /// </summary>
    public async Task BuildFullSyncQueueForClient(
        Guid domainId,
        SyncClient syncClient,
        DatabaseSyncOptions syncOptions,
        CancellationToken cancellationToken)
    {
        log.Info(m => m(
            "Building full sync queue for client {0} in domain {1}...",
            syncClient.ID,
            domainId));

        var stopwatch =
            Stopwatch.StartNew();

        IEntityType[] useClientToHostEntityTypes;

        using (var serviceScope = serviceScopeFactory.CreateAuthScope(AuthContext.GetFullDomainAccess(domainId)))
        {
            var dbContext = serviceScope.ServiceProvider.GetService<CoreDbContext>();
            dbContext.ChangeTracker.AutoDetectChangesEnabled = false;

            // Clear existing full sync entries for the client before building a new one.
            dbContext.SyncHostFullSyncEntries
                .Where(m => m.SyncClientId == syncClient.ID)
                .ExecuteDelete();

            // Record the current last host change number so subsequent change processing starts from the correct position.
            var attachedSyncClient = dbContext.Attach(syncClient);
            // The cast to int? makes Max return null on an empty history instead of throwing, so a
            // client in a domain with no host changes gets 0.
            syncClient.LastHostChangeNo = dbContext.SyncHostChangeHistory.Max(x => (int?)x.ChangeNo) ?? 0;
            // Attach tracks the client as Unchanged and automatic detection is off, so the
            // property is flagged by hand; the UPDATE then touches only this column.
            attachedSyncClient.Property(x => x.LastHostChangeNo).IsModified = true;
            // This save commits the change number before any chunk is read.
            dbContext.SaveChanges();

            // FullSync entities in order of dependency.
            useClientToHostEntityTypes = syncOptions.Options
                .Where(m =>
                    m.Direction is
                        SyncDirection.OneWayToClient or
                        SyncDirection.TwoWay)
                .Select(m => dbContext.Model.FindEntityType(m))
                .Where(m =>
                    m is not null &&
                    !m.IsOwned())
                .OrderByDependency()
                .ToArray();
        }

        foreach (var entityType in useClientToHostEntityTypes)
        {
            ISyncableEntity? reference = null;
            IReadOnlyCollection<ISyncableEntity> chunk = [];

            do
            {
                var reader = dbSetReaderFactory.GetOrCreate(entityType);

                var fetchedChunk = await reader.ReadNextChunk(
                    domainId,
                    entityType,
                    SyncOperationDirection.HostToClient,
                    reference,
                    ChunkSize,
                    cancellationToken
                ).ConfigureAwait(false);

                chunk = fetchedChunk;

                if (chunk.Count != 0)
                {
                    reference = chunk.Last();

                    log.Debug(m => m(
                        "Processing batch of {0} entries of type {1} for client {2} in domain {3}...",
                        chunk.Count,
                        entityType.ClrType.Name,
                        syncClient.ID,
                        domainId));

                    var batchStopwatch =
                        Stopwatch.StartNew();

                    SaveBatchInNewScope(
                        domainId,
                        batchDbContext =>
                        {
                            // Create change entries and add to the full sync client queue.
                            var fullSyncEntries = CreateSyncChangeEntries<HostFullSyncChangeEntry>(chunk, batchDbContext);

                            // Entries come back from CreateSyncChangeEntries without a client, so
                            // each one is tied to this client here before it is added.
                            foreach (var entry in fullSyncEntries)
                                entry.SyncClientId = syncClient.ID;

                            batchDbContext.SyncHostFullSyncEntries.AddRange(fullSyncEntries);
                        });

                    batchStopwatch.Stop();

                    log.Debug(m => m(
                        "Processed batch of {0} entries of type {1} for client {2} in domain {3} in {4:0.00}ms.",
                        chunk.Count,
                        entityType.ClrType.Name,
                        syncClient.ID,
                        domainId,
                        batchStopwatch.Elapsed.TotalMilliseconds));
                }
            }
            while (chunk.Count != 0);

            reference = null;
        }

        stopwatch.Stop();

        log.Info(m => m(
            "Built full sync queue for client {0} in domain {1} in {2:0.00} seconds.",
            syncClient.ID,
            domainId,
            stopwatch.Elapsed.TotalSeconds));
    }

    /// <summary>
    /// Each entity yields exactly one entry, in input order, and every entry is marked
    /// ChangeType.Update whatever the entity's history. The list is sized to the chunk up front,
    /// and the entries are built by the entity's extension method with the shared key builder
    /// factory.
    /// </summary>
    private List<TSyncChangeEntryBase> CreateSyncChangeEntries<TSyncChangeEntryBase>(
        IReadOnlyCollection<ISyncableEntity> entities,
        CoreDbContext dbContext)
        where TSyncChangeEntryBase :
        SyncChangeEntryBase, new()
    {
        var entries =
            new List<TSyncChangeEntryBase>(entities.Count);

        foreach (var entity in entities)
        {
            entries.Add(entity.CreateSyncChangeEntry<TSyncChangeEntryBase>(
                dbContext,
                keyBuilderFactory,
                ChangeType.Update));
        }

        return entries;
    }

    /// <summary>
    /// Every batch gets its own scope and context, so at most one chunk's entries are tracked at a
    /// time and the context is disposed after saving. SaveChanges is synchronous, so the calling
    /// async method blocks while each batch is written.
    /// </summary>
    private void SaveBatchInNewScope(
        Guid domainId,
        Action<CoreDbContext> addToContext)
    {
        using var serviceScope = serviceScopeFactory.CreateAuthScope(AuthContext.GetFullDomainAccess(domainId));

        var dbContext = serviceScope.ServiceProvider.GetService<CoreDbContext>();
        // Entities added through AddRange are already tracked as Added, so SaveChanges still
        // inserts them without automatic change detection.
        dbContext.ChangeTracker.AutoDetectChangesEnabled = false;

        // The callback only stages entities on the context; nothing reaches the database until
        // SaveChanges on the next line.
        addToContext(dbContext);

        dbContext.SaveChanges();
    }
}
