/*
 * Gets or creates the chunked reader for an EF Core entity type.
 */
using Microsoft.EntityFrameworkCore.Metadata;
using QualaNor.Core.Database;

namespace QualaNor.Modules.SyncQueueing.FullSync;

public interface IDbSetReaderFactory
{
	IDbSetReader GetOrCreate(IEntityType entityType);
}
