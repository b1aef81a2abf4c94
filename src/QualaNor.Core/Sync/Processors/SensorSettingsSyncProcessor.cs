/*
 * Syncs the SensorSettings table through the generic DbSet sync processor, keyed by the ID read
 * through a DbEntity cast.
 */
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;

namespace QualaNor.Core.Sync.Processors
{
    public class SensorSettingsSyncProcessor : DbSetSyncProcessor<SensorSettings>
    {
        public SensorSettingsSyncProcessor(CoreDbContext dbContext) : base(dbContext)
        {
        }

        protected override IQueryable<SensorSettings> DbSet => db.SensorSettings;

        /// <summary>
        /// The cast makes the key read DbEntity's ID member rather than any ID declared on
        /// SensorSettings itself.
        /// </summary>
        protected override ISyncEqualityComparer<SensorSettings> EntityComparer { get; } =
            new EntityEqualityComparer<SensorSettings>(m => new { ((DbEntity)m).ID });
    }
}
