/*
 * Tests the sync queueing module's ordering and queue building. The orderers must return entities
 * in a fixed order and, given the last entity sent, return only those after it, which is how a
 * full sync resumes page by page. The zone orderer puts parents before children, and the default
 * orderer does the same over a real SQLite table. A last test runs two queue rebuilds for one
 * domain at once, through a stub that is both applicator and state store, and counts the rebuilds.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Interfaces;
using QualaNor.Modules.SyncQueueing.Client;
using QualaNor.Modules.SyncQueueing.FullSync;
using QualaNor.Modules.SyncQueueing.Ordering.EntityOrderers;
using Sylenix.Observable.Interfaces;
using Xunit;

namespace Backend.Tests.Modules;

public class SyncQueueingModuleTests
{
    /// <summary>
    /// A bare syncable entity, so the default orderer can be tried on a table holding nothing but
    /// the sync fields.
    /// </summary>
    private sealed class QueuedRow : ISyncableEntity
    {
        public Guid ID { get; set; }
        public DateTimeOffset DateCreated { get; set; }
        public DateTimeOffset DateModified { get; set; }
        public DateTimeOffset DateSyncCreated { get; set; }
        public DateTimeOffset DateSyncModified { get; set; }
        public Guid? SyncSourceCreatedId { get; set; }
        public Guid? SyncSourceModifiedId { get; set; }
    }

    /// <summary>
    /// A one-table context on the caller's already open connection, so it sees the in-memory
    /// database created there.
    /// </summary>
    private sealed class QueueContext(SqliteConnection connection) : DbContext
    {
        public DbSet<QueuedRow> Rows => Set<QueuedRow>();

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder) => optionsBuilder.UseSqlite(connection);
    }

    [Fact]
    public void Full_sync_pages_zones_parents_first_and_resumes_after_the_last_one_sent()
    {
        // The IDs run child 1, grandchild 2, root 3, so sorting by ID alone would not give the
        // parents-first order. The input is also given leaves first.
        var root = new Zone { ID = new Guid("00000000-0000-0000-0000-000000000003"), Name = "Site" };
        var child = new Zone { ID = new Guid("00000000-0000-0000-0000-000000000001"), Name = "Hall", Parent = root, ParentId = root.ID };
        var grandChild = new Zone { ID = new Guid("00000000-0000-0000-0000-000000000002"), Name = "Bay", Parent = child, ParentId = child.ID };
        var zones = new[] { grandChild, child, root }.AsQueryable();

        var orderer = new ZoneOrderer();

        Assert.Equal(new[] { root, child, grandChild }, orderer.Apply(zones).ToArray());
        // Passing child as the reference returns only what comes after it in that order, which is
        // the grandchild.
        Assert.Equal(new[] { grandChild }, orderer.Apply(zones, child).ToArray());
    }

    [Fact]
    public void Rows_after_a_reference_are_read_from_the_database_in_keyset_order()
    {
        using var connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        using var db = new QueueContext(connection);
        db.Database.EnsureCreated();
        db.Rows.AddRange(Enumerable.Range(0, 5).Select(_ => new QueuedRow { ID = Guid.NewGuid() }));
        db.SaveChanges();

        var orderer = new DefaultEntityOrderer<QueuedRow>();
        var all = orderer.Apply(db.Rows).ToArray();
        var afterSecond = orderer.Apply(db.Rows, all[1]).ToArray();

        Assert.Equal(5, all.Length);
        // Random IDs fix no order in advance, so the expected rows are taken from the full ordered
        // read: everything from the third row on.
        Assert.Equal(all.Skip(2).Select(m => m.ID), afterSecond.Select(m => m.ID));
    }

    private sealed class CountedBuild : IFullSyncApplicator, ISyncStatePersistenceService
    {
        /// <summary>
        /// The barrier has two participants. PersistFullSyncState uses it to hold a starting build
        /// until a second build arrives or one second passes.
        /// </summary>
        private readonly Barrier starting = new(2);
        public int Rebuilds;

        public Task BuildFullSyncQueueForClient(Guid domainId, SyncClient syncClient, CancellationToken cancellationToken) => Task.CompletedTask;
        public Task RebuildClientOutboundQueue(Guid domainId, CancellationToken cancellationToken) { Interlocked.Increment(ref Rebuilds); return Task.CompletedTask; }
        public void PersistSyncConnectionState(ISyncConfig syncConfig, HubConnectionState newState) { }

        // A second build starting meets the first one here; a lone build goes on after the wait.
        public void PersistFullSyncState(Guid domainId, FullSyncQueueStatus newState)
        {
            if (newState == FullSyncQueueStatus.QueueBuilding)
                starting.SignalAndWait(TimeSpan.FromSeconds(1));
        }
    }

    [Fact]
    public void Two_resumes_for_one_domain_at_once_rebuild_its_queue_once()
    {
        var build = new CountedBuild();
        var coordinator = new QueueBuildCoordinator(build, build);
        var domainId = Guid.NewGuid();

        // Both resumes run on pool threads at the same time for the same domain. One rebuild means
        // the second call did not start a rebuild of its own.
        Task.WaitAll(Task.Run(() => coordinator.ResumeFullSyncQueueBuild(domainId)), Task.Run(() => coordinator.ResumeFullSyncQueueBuild(domainId)));

        Assert.Equal(1, build.Rebuilds);
    }
}
