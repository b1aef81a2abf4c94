/*
 * Syncs the rows linking assets to states through the DbSet-based processor, reading
 * AssetStateRelationships and identifying each row by its asset and state ids.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using System.Linq;

namespace QualaNor.Core.Sync.Processors
{
    public class AssetStateRelationshipSyncProcessor : DbSetSyncProcessor<AssetStateRelationship>
    {
        /// <summary>
        /// The pair AssetId and StateId decides equality, so one asset in two states yields two
        /// distinct entities.
        /// </summary>
        protected override ISyncEqualityComparer<AssetStateRelationship> EntityComparer { get; }
            = new EntityEqualityComparer<AssetStateRelationship>(m => new { m.AssetId, m.StateId });

        public AssetStateRelationshipSyncProcessor(CoreDbContext dbContext)
            : base(dbContext)
        { }

        protected override IQueryable<AssetStateRelationship> DbSet => db.AssetStateRelationships;
    }
}
