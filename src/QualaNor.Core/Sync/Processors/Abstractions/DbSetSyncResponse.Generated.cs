/*
 * Holds the outcome of Sync for one entity set: the entries to return and any failures.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using System.Collections.Generic;

namespace QualaNor.Core.Sync.Processors.Abstractions;

public class DbSetSyncResponse
{
	public IReadOnlyCollection<ISyncEntry> Entries { get; set; }
	public IReadOnlyCollection<SyncFailure> Failures { get; set; }
}
