/*
 * Syncs view settings, matching them by runtime type, UserId and TokenId. Settings of different
 * subclasses for the same user and token therefore stay separate.
 */
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using System;
using System.Linq;

namespace QualaNor.Core.Sync.Processors;

public class ViewSettingSyncProcessor : DbSetSyncProcessor<ViewSetting>
{
	protected override ISyncEqualityComparer<ViewSetting> EntityComparer { get; } = new EntityEqualityComparer<ViewSetting>(m => new
	{
		Type = m.GetType(),
		m.UserId,
		m.TokenId
	});

	public ViewSettingSyncProcessor(CoreDbContext dbContext)
		: base(dbContext)
	{
	}

	protected override IQueryable<ViewSetting> DbSet => db.ViewSettings;
}
