/*
 * Builds the outgoing sync request from the changes every processor reports since the last
 * completed sync. It then applies the server's response back through the same processors and
 * gathers their failures. BuildRequest and HandleResponse share the processor list and database
 * context from SyncManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Abstractions;
using QualaNor.Core.Sync.Extensions;

namespace QualaNor.Core.Sync;

public class ClientSyncManager: SyncManager
{
  public static string MachineName => Environment.MachineName;

  public ClientSyncManager(CoreDbContext dbContext)
    : base(dbContext)
  {
  }

  public DbContextSyncRequest BuildRequest(Interfaces.ISyncConfig syncConfig)
  {
    // Captured once so the upper bound of the change window and the sent ClientTimestamp are the
    // same instant.
    var clientSyncTimestamp = DateTimeOffset.UtcNow;
    var previousSyncOccurrence = db.SyncOccurrences.GetMostRecentCompleted();
    // With no completed sync yet, the lower bound passed to GetChanges is null.
    var entries = Processors.SelectMany(m => m.GetChanges(null, previousSyncOccurrence?.ClientTimestamp, clientSyncTimestamp)).ToArray();
    var output = new DbContextSyncRequest
    {
      ClientInfo = new SyncClient
      {
        ID = syncConfig.ClientSyncId.Value!,
        MachineName = MachineName,
        ApplicationVersion = Authentication.LicenseInfo.None.ApplicationVersion,
        EfMigrationId = CurrentMigrationId
      },
      ClientTimestamp = clientSyncTimestamp,
      PreviousSync = previousSyncOccurrence,
      Entries = entries,
    };
    return output;
  }

  public IReadOnlyCollection<SyncFailure> HandleResponse(DbContextSyncResponse response)
  {
    var failures = response.Failures.ToList();

    foreach (var processor in Processors)
    {
      var inserts = response.GetDbSetSyncChanges(processor).Where(m => m.ChangeType != SyncChangeType.Delete).ToArray();
      var insertSyncFaliures = processor.HandleResponse(null, inserts);
      failures.AddRange(insertSyncFaliures);
    }

    // Deletes run only after all inserts and updates, walking the processors in reverse, so a set
    // whose processor comes later is cleared before one that comes earlier.
    foreach (var processor in Processors.Reverse())
    {
      var deletes = response.GetDbSetSyncChanges(processor).Where(m => m.ChangeType == SyncChangeType.Delete).ToArray();
      var deleteSyncFaliures = processor.HandleResponse(null, deletes);
      failures.AddRange(deleteSyncFaliures);
    }

    return failures;
  }

}
