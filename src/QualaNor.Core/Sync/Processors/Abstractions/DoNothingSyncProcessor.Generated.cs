/*
 * Base for entity sets that take part in sync but never report changes. GetChanges yields nothing,
 * and CountChanges returns a summary with every count at zero, tagged with the processor and
 * entity type names.
 */
using Sylenix.Observable.Interfaces;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using QualaNor.Core.Sync.Processors.Abstractions;
using QualaNor.Core.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore.Metadata;

namespace QualaNor.Core.Sync.Processors.Abstractions;

public abstract class DoNothingSyncProcessor<TEntity> : DbSetSyncProcessor<TEntity>
	where TEntity : class, ISyncableEntity
{
	/// <summary>
	/// Entries are paired by ID alone, so any two entries with the same ID are treated as equal.
	/// </summary>
	protected override ISyncEqualityComparer<TEntity> EntityComparer { get; } = new EntityEqualityComparer<TEntity>(m => new
	{
        m.ID
	});

	public DoNothingSyncProcessor(CoreDbContext dbContext)
		: base(dbContext)
	{
	}

    public override IEnumerable<ISyncEntry> GetChanges(Guid? syncSourceId, DateTimeOffset? from, DateTimeOffset to)
	{
        var result = Enumerable.Empty<ISyncEntry>();

		return result;
	}

	public override TableSyncSummary CountChanges(Guid? syncSourceId, DateTimeOffset? from, DateTimeOffset to)
	{
        var result = new TableSyncSummary
        {
            SyncProcessorFullName = FullName,
            EntityClrTypeFullName = EntityClrType.FullName,
            AddedCount = 0,
            ModifiedCount = 0,
            DeletedCount = 0
        };

        return result;
	}
}
