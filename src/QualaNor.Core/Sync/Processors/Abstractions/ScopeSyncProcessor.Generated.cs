/*
 * Narrows the generic processor to entity types derived from Scope and only passes the database
 * context on to the base.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using System.Linq.Expressions;

namespace QualaNor.Core.Sync.Processors.Abstractions;

public abstract class ScopeSyncProcessor<TEntity> : DbSetSyncProcessor<TEntity>
	where TEntity : Scope
{
	public ScopeSyncProcessor(CoreDbContext dbContext)
		: base(dbContext)
	{
	}
}
