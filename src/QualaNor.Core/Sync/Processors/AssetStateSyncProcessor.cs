/*
 * Syncs asset states from the AssetStates set through the DbSet-based processor, treating two
 * states as the same entity whenever their names match.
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
    public class AssetStateSyncProcessor : DbSetSyncProcessor<AssetState>
    {
        /// <summary>
        /// Because Name is the only key, states with different IDs but an identical name compare
        /// equal.
        /// </summary>
        protected override ISyncEqualityComparer<AssetState> EntityComparer { get; }
            = new EntityEqualityComparer<AssetState>(m => new { m.Name });

        public AssetStateSyncProcessor(CoreDbContext dbContext)
            : base(dbContext)
        { }

        protected override IQueryable<AssetState> DbSet => db.AssetStates;
    }
}
