/*
 * Carries one client sync request that ClientSyncManager.BuildRequest fills; each new request gets
 * a fresh ID and starts with an empty entry list.
 */
using System;
using System.Collections.Generic;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Abstractions;

namespace QualaNor.Core.Sync;

public class DbContextSyncRequest : DbContextSyncDto
{

  public DbContextSyncRequest()
  {
    ID = Guid.NewGuid();
    Entries = new List<ISyncEntry>();
  }

  public Guid ID { get; set; }
  public SyncClient ClientInfo { get; set; }
  public SyncOccurrence PreviousSync { get; set; }
  public DateTimeOffset ClientTimestamp { get; set; }

}
