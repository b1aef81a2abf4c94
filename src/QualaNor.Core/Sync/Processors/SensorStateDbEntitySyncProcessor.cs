/*
 * Gives the do-nothing sync processor base the SensorStates table; unlike the DbSet processors it
 * supplies no entity comparer.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.Sync.Processors;

public class SensorStateDbEntitySyncProcessor : DoNothingSyncProcessor<SensorStateDbEntity>
{
    public SensorStateDbEntitySyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<SensorStateDbEntity> DbSet => db.SensorStates;
}
