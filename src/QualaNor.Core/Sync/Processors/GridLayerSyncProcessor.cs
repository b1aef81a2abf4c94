/*
 * Hands the GridLayers set to the DoNothingSyncProcessor base and adds no comparer, pairing or
 * conflict rules of its own.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.DataGrid;
using QualaNor.Core.Sync.Processors.Abstractions;
using System.Linq;

namespace QualaNor.Core.Sync.Processors;

public class GridLayerSyncProcessor : DoNothingSyncProcessor<GridLayer>
{
    public GridLayerSyncProcessor(CoreDbContext dbContext)
        : base(dbContext)
    { }

    protected override IQueryable<GridLayer> DbSet => db.GridLayers;
}
