/*
 * Syncs asset move criteria from the AssetMoveCriteria set through the DbSet-based processor,
 * identifying each criterion by its ID.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.MoveOperationRules.AssetCriteria.Abstractions;
using QualaNor.Core.Sync.Processors.Abstractions;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using System.Linq;

namespace QualaNor.Core.Sync.Processors
{
    public class AssetMoveCriterionSyncProcessor : DbSetSyncProcessor<AssetMoveCriterion>
    {
        /// <summary>
        /// Only ID counts, so two criteria with the same ID compare equal even when their other
        /// values differ.
        /// </summary>
        protected override ISyncEqualityComparer<AssetMoveCriterion> EntityComparer { get; }
            = new EntityEqualityComparer<AssetMoveCriterion>(m => new { m.ID });

        public AssetMoveCriterionSyncProcessor(CoreDbContext dbContext)
            : base(dbContext)
        { }

        protected override IQueryable<AssetMoveCriterion> DbSet => db.AssetMoveCriteria;
    }
}
