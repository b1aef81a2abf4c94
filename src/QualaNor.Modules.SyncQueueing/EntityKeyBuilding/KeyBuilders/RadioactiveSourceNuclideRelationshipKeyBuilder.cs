using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders
{
    /// <summary>
    /// The key is the source and nuclide pair, so the same link matches across sites.
    /// </summary>
    public class RadioactiveSourceNuclideRelationshipKeyBuilder : SyncEntryKeyBuilder<RadioactiveSourceNuclideRelationship>
    {
        public override byte[] GenerateKey(CoreDbContext dbContext, RadioactiveSourceNuclideRelationship entity)
        {
            return Sha256Convert(entity.RadioactiveSourceId, entity.NuclideId);
        }
    }
}
