/*
 * Syncs the ScopedSensorSettings table through the generic DbSet sync processor, pairing records
 * by a three-part key.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class ScopedSensorSettingsSyncProcessor : DbSetSyncProcessor<ScopedSensorSettings>
{
    public ScopedSensorSettingsSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<ScopedSensorSettings> DbSet => db.ScopedSensorSettings;

    /// <summary>
    /// SensorSettingsId, CustomerId and FacilityId must all agree for two records to pair.
    /// </summary>
    protected override ISyncEqualityComparer<ScopedSensorSettings> EntityComparer { get; } =
        new EntityEqualityComparer<ScopedSensorSettings>(m => new { m.SensorSettingsId, m.CustomerId, m.FacilityId });
}
