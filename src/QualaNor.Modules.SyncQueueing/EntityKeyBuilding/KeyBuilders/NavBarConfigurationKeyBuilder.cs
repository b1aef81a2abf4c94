using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders
{
    /// <summary>
    /// The key is the role and user pair, so each configuration target has one record.
    /// </summary>
    public class NavBarConfigurationKeyBuilder : SyncEntryKeyBuilder<NavBarConfiguration>
    {
        public override byte[] GenerateKey(CoreDbContext dbContext, NavBarConfiguration entity)
        {
            return Sha256Convert(entity.RoleId, entity.UserId);
        }
    }
}
