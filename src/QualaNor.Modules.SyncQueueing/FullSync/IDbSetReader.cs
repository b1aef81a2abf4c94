/*
 * Reads syncable entities of one EF Core entity type in chunks of chunkSize for a domain and sync
 * operation direction. It also takes an optional reference entity, and the result comes back
 * asynchronously and can be cancelled.
 */
using Sylenix.Observable.Interfaces;
using Microsoft.EntityFrameworkCore.Metadata;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using System.Runtime.InteropServices;
using QualaNor.Modules.SyncQueueing.Extensions;
using QualaNor.Modules.SyncQueueing.Ordering;

namespace QualaNor.Modules.SyncQueueing.FullSync;

public interface IDbSetReader
{
	Task<IReadOnlyCollection<ISyncableEntity>> ReadNextChunk(Guid domainId, IEntityType entityType, SyncOperationDirection syncOperationDirection, ISyncableEntity? reference,
		int chunkSize, CancellationToken cancellationToken);
}
