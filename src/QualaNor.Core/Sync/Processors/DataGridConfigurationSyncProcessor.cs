/*
 * Attaches data grid configurations to the do-nothing processor base, passing the context and
 * exposing the set, and defines no key comparer.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.Sync.Processors;

public class DataGridConfigurationSyncProcessor : DoNothingSyncProcessor<DataGridConfiguration>
{
	public DataGridConfigurationSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<DataGridConfiguration> DbSet => db.DataGridConfigurations;
}
