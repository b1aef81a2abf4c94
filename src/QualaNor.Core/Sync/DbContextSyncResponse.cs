/*
 * Server answer to a sync request; ClientSyncManager.HandleResponse starts its failure list from
 * Failures before adding processor failures.
 */
using System;
using System.Collections.Generic;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Abstractions;

namespace QualaNor.Core.Sync;

public class DbContextSyncResponse : DbContextSyncDto
{
  public Guid RequestId { get; set; }
  public SyncOccurrence SyncOccurrence { get; set; }

  public IReadOnlyCollection<SyncFailure> Failures { get; set; }

}
