using System;
using System.Collections.Generic;
using System.Linq;
using Sylenix.Reflection;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Abstractions;
using QualaNor.Core.Sync.Processors.Abstractions;
using QualaNor.Core.Sync.Extensions;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using Sylenix.CS.Universal.Extensions;
using MailKit;
using Microsoft.Extensions.Logging;
using Sylenix.Logging;

namespace QualaNor.Core.Sync
{
    /// <summary>
    /// Server side of a sync: merges one client's request into this database and returns what the
    /// client should apply.
    /// </summary>
    public class HostSyncManager : SyncManager
    {
        private static ILogger log => LogHelper.GetLogger<HostSyncManager>();

        /// <summary>
        /// Generated once per process, so it changes every time the host restarts.
        /// </summary>
        public static string ServerId { get; } = Guid.NewGuid().ToString();


        public HostSyncManager(CoreDbContext dbContext) : base(dbContext)
        {

        }

        /// <summary>
        /// Throws rather than returning false; a migration mismatch or an old client gives
        /// NotSupportedException, malformed input gives ArgumentException.
        /// </summary>
        public void CheckCanSync(DbContextSyncRequest syncRequest)
        {
            if (string.IsNullOrEmpty(CurrentMigrationId))
            {
                throw new ArgumentException($"Host migration ID cannot be null or empty.", nameof(syncRequest));
            }

            if (syncRequest.ClientInfo == null)
            {
                throw new ArgumentException($"Client info cannot be null.", nameof(syncRequest));
            }

            if (string.IsNullOrEmpty(syncRequest.ClientInfo.EfMigrationId))
            {
                throw new ArgumentException($"Client migration ID cannot be null or empty.", nameof(syncRequest));
            }

            if (!Version.TryParse(syncRequest.ClientInfo.ApplicationVersion, out Version clientVersion))
            {
                throw new ArgumentException($"Unable to determine client application version. '{syncRequest.ClientInfo.ApplicationVersion}' is not in a recognised format.", nameof(syncRequest));
            }

            // Migration IDs are compared as strings, so the hint about which side to update
            // assumes they sort in the order they were applied.
            if (CurrentMigrationId != syncRequest.ClientInfo.EfMigrationId)
            {
                string message = $"The host migration ID ({CurrentMigrationId}) does not match the client migration ID ({syncRequest.ClientInfo.EfMigrationId}). " +
                    $"Syncing two databases with different migration histories is not supported. " +
                    $"{(CurrentMigrationId.CompareTo(syncRequest.ClientInfo.EfMigrationId) > 0 ? "Please update your client." : "Please update your host.")}";
                throw new NotSupportedException(message);
            }

            // Clients older than 2.18.7 are refused even when their schema matches.
            if (clientVersion < new Version(2, 18, 7))
            {
                throw new NotSupportedException($"Client application version ({syncRequest.ClientInfo.ApplicationVersion}) is not supported. Please update your client.");
            }
        }

        /// <summary>
        /// Creates and updates run in processor order and deletes in reverse, so parents exist
        /// before their children arrive and children go before their parents are removed.
        /// </summary>
        public DbContextSyncResponse Sync(DbContextSyncRequest syncRequest)
        {
            // Taken before any work so that host changes made while this request runs fall into
            // the next sync window rather than being skipped.
            var syncStartTime = DateTimeOffset.UtcNow;

            CheckCanSync(syncRequest);
            log.Debug(m => m($"Syncing the changes received from the client (requestId: {syncRequest.ID}):\r\n{syncRequest.GetSummary()}"));



            // Determine order to sync processors in to respect entity relationships (DateCreated asc then DateDeleted desc)
            var syncProcessors = this.Processors;
            var dbSetSyncResponses = new List<DbSetSyncResponse>();

            // Sync processors in forwards order for creates or modifications (where modified is not processed via a DateDeleted change)
            foreach (var processor in syncProcessors)
            {
                try
                {
                    log.Debug(m => m($"Started syncing {processor.EntityClrType.GetDisplayName()} entities..."));

                    // get entries that the client does not have (or may have an outdated version of)
                    var hostEntries = processor.GetChanges(syncRequest.ClientInfo.ID, syncRequest.PreviousSync?.HostTimestamp, syncStartTime).ToArray();

                    // for deletes, each client will process their own. do not need to sync the host deletes with the client.
                    // - note: if we do sync them, the client will have to reload them only so it can delete them again. No point.
                    // - note: the only way a client wants the host to delete something is if the deletes failed to push. so that deliberate deletes don't get missed we need to include them each request.
                    var clientEntries = syncRequest.GetDbSetSyncChanges(processor).Where(m => m.ChangeType != SyncChangeType.Delete).ToArray();

                    log.Debug(m => m($"There are {clientEntries.Length} client {processor.EntityClrType.GetDisplayName()} entities and {hostEntries.Length} host {processor.EntityClrType.GetDisplayName()} entities to sync."));

                    // sync, get final results
                    var dbSetSyncResponse = processor.Sync(syncRequest.ClientInfo.ID, clientEntries, hostEntries);

                    // keep track of any entities the host accepted as creates (which means ID are changed and need to update related entities)
                    var createChanges = dbSetSyncResponse.Entries.Where(m => m.ChangeType != SyncChangeType.Delete);
                    foreach (var entry in createChanges)
                    {
                        // When the host keeps a different ID for an accepted entry, later
                        // processors must see the host ID in the client's foreign keys, so this
                        // has to happen before the next processor runs.
                        if (entry.EntityId != entry.Entity.ID && syncRequest.Entries is not null)
                        {
                            // host accepted changes to client, so the FK of any related entities the client is sending must now point to what the host now considers to be the ID.
                            syncRequest.Entries.UpdateReferences(processor.EntityType, entry.EntityId, entry.Entity.ID);
                        }
                    }

                    dbSetSyncResponses.Add(dbSetSyncResponse);
                    log.Debug(m => m($"Finished syncing {processor.EntityClrType.GetDisplayName()} entities."));
                }
                catch (Exception ex)
                {
                    // The first failing entity type aborts the whole request; the inner exception
                    // keeps the original cause.
                    throw new Exception($"An error occurred when syncing {processor.EntityClrType.GetDisplayName()} entities. {ex.GetDisplayMessage()}", ex);
                }
            }

            // Sync processors in backwards order for deletions (where modified is a DateDeleted change)
            foreach (var processor in syncProcessors.Reverse())
            {
                try
                {
                    log.Debug(m => m($"Started syncing {processor.EntityClrType.GetDisplayName()} entities..."));

                    // for deletes, each client will process their own, and the host doesn't need to sync those across.
                    // - note: the only way a client wants the host to delete something is if the deletes failed to push. so that deliberate deletes don't get missed we need to include them each request.
                    var clientEntries = syncRequest.GetDbSetSyncChanges(processor).Where(m => m.ChangeType == SyncChangeType.Delete).ToArray();

                    log.Debug(m => m($"There are {clientEntries.Length} client {processor.EntityClrType.GetDisplayName()} entities to delete."));

                    // sync, get final results
                    var dbSetSyncResponse = processor.Sync(syncRequest.ClientInfo.ID, clientEntries, []);

                    // keep track of any entities the host accepted as creates (which means ID are changed and need to update related entities)
                    var createChanges = dbSetSyncResponse.Entries.Where(m => m.ChangeType != SyncChangeType.Delete);
                    foreach (var entry in createChanges)
                    {
                        if (entry.EntityId != entry.Entity.ID && syncRequest.Entries is not null)
                        {
                            // host accepted changes to client, so the FK of any related entities the client is sending must now point to what the host now considers to be the ID.
                            syncRequest.Entries.UpdateReferences(processor.EntityType, entry.EntityId, entry.Entity.ID);
                        }
                    }

                    dbSetSyncResponses.Add(dbSetSyncResponse);
                    log.Debug(m => m($"Finished syncing {processor.EntityClrType.GetDisplayName()} entities to delete."));
                }
                catch (Exception ex)
                {
                    throw new Exception($"An error occurred when syncing {processor.EntityClrType.GetDisplayName()} entities. {ex.GetDisplayMessage()}", ex);
                }
            }

            // Combine results
            var syncEntries = dbSetSyncResponses.SelectMany(m => m.Entries).ToArray();
            // Entries and failures from both passes are returned together; the same entity type
            // can appear in each pass.
            var syncFailures = dbSetSyncResponses.SelectMany(m => m.Failures).ToArray();

            var syncResponse = new DbContextSyncResponse()
            {
                RequestId = syncRequest.ID,
                Entries = syncEntries,
                Failures = syncFailures
            };

            log.Debug(m => m($"Responding to the sync request with the following (requestId: {syncRequest.ID}):\r\n{syncResponse.GetSummary()}"));

            return syncResponse;
        }
    }
}
