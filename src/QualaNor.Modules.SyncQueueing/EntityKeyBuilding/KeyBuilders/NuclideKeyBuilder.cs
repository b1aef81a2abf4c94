using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders
{
    /// <summary>
    /// The key is the name, so nuclides with the same name on different sites count as one record.
    /// </summary>
    public class NuclideKeyBuilder : SyncEntryKeyBuilder<Nuclide>
    {
        public override byte[] GenerateKey(CoreDbContext dbContext, Nuclide entity)
        {
            return Sha256Convert(entity.Name);
        }
    }
}
