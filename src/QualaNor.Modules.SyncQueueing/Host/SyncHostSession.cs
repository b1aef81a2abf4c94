/*
 * Serves one connected sync client's session on the host. It records the client's connection in
 * the database, returns pending host changes paired with their entities, records acknowledgements,
 * stores client statistics and hands client changes to a receiver. Start upserts the client row
 * before starting the full sync initiator, and Stop stops the initiator before stamping the
 * disconnect time. Every database operation opens its own context with full access to the
 * session's domain, and Dispose releases the statistics sender and the initiator.
 */
using Sylenix.Logging;
using Sylenix.Observable.Interfaces;
using QualaNor.Observable.Models;
using Microsoft.AspNetCore.SignalR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Extensions;
using QualaNor.Modules.SyncQueueing.Messages;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;
using QualaNor.Modules.SyncQueueing.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QualaNor.Modules.SyncQueueing.Host
{
    public class SyncHostSession : IDisposable
    {
        private readonly Guid domainId;
        private readonly IPendingHostChangeReader pendingHostChangeReader;
        private readonly HostStatisticsSender hostStatisticsSender;
        private readonly FullSyncInitator fullSyncInitator;
        /// <summary>
        /// Set by the first ReceiveClientStatistics call, so host statistics are pushed back only
        /// once per session.
        /// </summary>
        private bool isClientStatisticsReceived;

        private static ILogger log => LogHelper.GetLogger<SyncHostSession>();

        public SyncHostSession(
            IClientProxy clientProxy, Guid syncClientId, Guid syncDomainId, string connectionId,
            HostToClientMessenger messenger, string connectedClientServerId)
        {
            this.SyncClientId = syncClientId;
            this.ConnectedClientServerId = connectedClientServerId;
            this.ConnectionId = connectionId;
            this.domainId = syncDomainId;

            this.pendingHostChangeReader = new PendingHostChangeReader(syncClientId, syncDomainId);
            this.hostStatisticsSender = new HostStatisticsSender(messenger, this.SyncClientId);
            this.fullSyncInitator = new FullSyncInitator(messenger, syncClientId, syncDomainId);
        }

        public void Dispose()
        {
            this.fullSyncInitator.Dispose();
            this.hostStatisticsSender.Dispose();
        }

        public Guid SyncClientId { get; }

        public string ConnectedClientServerId { get; }

        public string ConnectionId { get; }

        public void Start(SyncClient syncClient)
        {
            using (var dbContext = new CoreDbContext(AuthContext.GetFullDomainAccess(domainId)))
            {
                try
                {
                    // IncludeDeleted lets the lookup find a soft-deleted client row, so the row is
                    // revived rather than added again. The finally block resets the flag even if
                    // saving throws.
                    dbContext.IncludeDeleted = true;
                    
                    var existingSyncClient = dbContext.SyncClients.FirstOrDefault(m => m.ID == syncClient.ID);
                    
                    // Stamped on the incoming object, so a new row and a copied value both carry
                    // the same time.
                    syncClient.DateConnected = DateTime.UtcNow;
                    
                    if (existingSyncClient == null)
                    {
                        // A newly seen client starts with no full sync queue. An existing client
                        // keeps its queue status and LastHostChangeNo; only descriptive fields and
                        // the deletion marks are overwritten.
                        syncClient.FullSyncQueueStatus = FullSyncQueueStatus.None;
                        dbContext.SyncClients.Add(syncClient);
                    }
                    else
                    {
                        existingSyncClient.MachineName = syncClient.MachineName;
                        existingSyncClient.ApplicationVersion = syncClient.ApplicationVersion;
                        existingSyncClient.EfMigrationId = syncClient.EfMigrationId;
                        existingSyncClient.DateConnected = syncClient.DateConnected;
                        existingSyncClient.TransportType = syncClient.TransportType;
                        existingSyncClient.IsDeleted = false;
                        existingSyncClient.DateDeleted = null;
                    }

                    dbContext.SaveChanges();
                }
                finally
                {
                    dbContext.IncludeDeleted = false;
                }
            }

            // Runs only after the row is saved, so the initiator is not started if the save
            // throws.
            this.fullSyncInitator.Start();
            log.Info(m => m("Started sync host session with sync client with ID '{0}'.", this.SyncClientId));
        }

        public void Stop()
        {
            log.Info(m => m("Finished sync host session with sync client with ID '{0}'.", this.SyncClientId));
            // A missing client row skips the disconnect stamp without error.
            this.fullSyncInitator.Stop();

            using (var dbContext = new CoreDbContext(AuthContext.GetFullDomainAccess(domainId)))
            {
                var syncClient = dbContext.SyncClients.FirstOrDefault(m => m.ID == this.SyncClientId);
                if (syncClient != null)
                {
                    syncClient.DateDisconnected = DateTime.UtcNow;
                    dbContext.SaveChanges();
                }
            }
        }

        public IReadOnlyCollection<HostSyncChangePayload> GetNextChange(int take)
        {
            var changes = new List<HostSyncChangePayload>();
            // The reader's order is kept: one payload per entry, in the same sequence.
            var nextChangesResult = this.pendingHostChangeReader.ReadNext(take);

            if (nextChangesResult != null && nextChangesResult.Count > 0)
            {
                // For each entity, the first loaded row whose soft-delete flag matches the change
                // type is taken: a Delete change pairs with a deleted row and any other change
                // with a live one. Entities that are not DbEntity match either way.
                using var dbContext = new CoreDbContext(AuthContext.GetFullDomainAccess(domainId));
                dbContext.ChangeTracker.QueryTrackingBehavior = QueryTrackingBehavior.NoTracking;

                // Entities are looked up once per record and grouped by CLR type, so the later loop
                // only reads from dictionaries; a record changed twice is pending twice.
                var entities = nextChangesResult
                    .GroupBy(changeEntry => dbContext.Model.FindEntityType(changeEntry).ClrType)
                    .ToDictionary(
                        group => group.Key,
                        group => group.DistinctBy(changeEntry => changeEntry.EntityId).ToDictionary(
                            changeEntry => changeEntry.EntityId,
                            changeEntry => dbContext.Model.FindEntityType(changeEntry).ClrType.GetAll<ISyncableEntity>(dbContext)
                                .Where(entity => entity.ID == changeEntry.EntityId)
                                .AsEnumerable()
                                .FirstOrDefault(m => m is not DbEntity dbEntity || dbEntity.IsDeleted == (changeEntry.ChangeType == ChangeType.Delete))));

                foreach (var changeEntry in nextChangesResult)
                {
                    var entityType = dbContext.Model.FindEntityType(changeEntry);
                    // Every entry's EntityId is a key here, but its value is null when no row
                    // matched; the payload is then built with a null entity.
                    entities[entityType.ClrType].TryGetValue(changeEntry.EntityId, out var syncableEntityForChange);

                    var change = new HostSyncChangePayload(changeEntry, syncableEntityForChange);
                    changes.Add(change);
                }
            }

            return changes;
        }

        public void AcknowledgeChange(ChangeAcknowledgement changeAcknowledgement)
        {
            ArgumentNullException.ThrowIfNull(changeAcknowledgement, nameof(changeAcknowledgement));
            
            using (var dbContext = new CoreDbContext(AuthContext.GetFullDomainAccess(domainId)))
            {
                if (changeAcknowledgement.IsFullSyncEntry)
                {
                    // Acknowledging full sync change N deletes this client's full sync entries
                    // numbered N or lower. For example, acknowledging 10 removes any of entries 1
                    // to 10 still present.
                    var hostFullSyncEntriesUpToAcknowledgedEntries = dbContext.SyncHostFullSyncEntries
                        .Where(m => m.SyncClientId == this.SyncClientId && m.ChangeNo <= changeAcknowledgement.HostChangeNo)
                        .ToArray();

                    dbContext.RemoveRange(hostFullSyncEntriesUpToAcknowledgedEntries);
                }
                else
                {
                    var syncClient = dbContext.SyncClients.Find(this.SyncClientId);

                    // The acknowledged number must be above the last one. With LastHostChangeNo
                    // 41, acknowledging 40 or 41 throws, while 42 or 45 is accepted, so gaps are
                    // allowed but repeats are not. When LastHostChangeNo is null, the lifted
                    // comparison is false and any number is accepted.
                    if (changeAcknowledgement.HostChangeNo <= syncClient.LastHostChangeNo)
                    {
                        throw new InvalidOperationException($"Sync entries must be acknowledged in sequential order. Change #{changeAcknowledgement.HostChangeNo} can only be acknowledged once change #{syncClient.LastHostChangeNo} has been acknowledged.");
                    }

                    syncClient.LastHostChangeNo = changeAcknowledgement.HostChangeNo;
                }

                dbContext.SaveChanges();
            }
        }

        public async Task ReceiveClientStatistics(ClientStatistics clientStatistics)
        {
            using (var dbContext = new CoreDbContext(AuthContext.GetFullDomainAccess(domainId)))
            {
                // Single throws if the client row is missing or duplicated, unlike the
                // FirstOrDefault lookups elsewhere.
                var syncClient = dbContext.SyncClients.Single(m => m.ID == this.SyncClientId);

                syncClient.PendingClientChangesCount = clientStatistics.PendingChangeCount;
                syncClient.UnresolvedFailureCount = clientStatistics.UnresolvedFailureCount;

                dbContext.SaveChanges();
            }
        
            // The database is updated on every message, but only the first one in a session
            // triggers a host statistics send.
            if (!isClientStatisticsReceived)
            {
                isClientStatisticsReceived = true;
                await this.hostStatisticsSender.SendStatistics().ConfigureAwait(false);
            }
        }

        public void ReceiveClientChanges(IReadOnlyCollection<SyncChangePayload> clientChanges)
        {
            using (var dbContext = new CoreDbContext(AuthContext.GetFullDomainAccess(domainId)))
            {
                // The session supplies only its client id and a fresh domain-scoped context; this
                // method does not call SaveChanges itself.
                var receiver = new ClientChangeReceiver(dbContext);
                receiver.ProcessClientChanges(this.SyncClientId, clientChanges);
            }
        }
    }
}
