/*
 * Syncs nav bar configurations through the DbSetSyncProcessor base, reading from the
 * NavBarConfigurations set.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using System.Linq;

namespace QualaNor.Core.Sync.Processors;

public class NavBarConfigurationSyncProcessor : DbSetSyncProcessor<NavBarConfiguration>
{
    /// <summary>
    /// Configurations are matched on the RoleId and UserId combination, so each role and user
    /// pairing corresponds to one configuration across sides.
    /// </summary>
    protected override ISyncEqualityComparer<NavBarConfiguration> EntityComparer { get; } = new EntityEqualityComparer<NavBarConfiguration>(m => new { m.RoleId, m.UserId });

    public NavBarConfigurationSyncProcessor(CoreDbContext dbContext)
        : base(dbContext)
    { }

    protected override IQueryable<NavBarConfiguration> DbSet => db.NavBarConfigurations;
}
