/*
 * Syncs map layers through the DbSetSyncProcessor base, reading from the MapLayers set.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class MapLayerSyncProcessor : DbSetSyncProcessor<MapLayer>
{
    /// <summary>
    /// Layers are matched by ID alone, so field values never decide a match.
    /// </summary>
    protected override ISyncEqualityComparer<MapLayer> EntityComparer { get; } = new EntityEqualityComparer<MapLayer>(m => new { m.ID });

    public MapLayerSyncProcessor(CoreDbContext dbContext)
        : base(dbContext)
    { }

    protected override IQueryable<MapLayer> DbSet => db.MapLayers;
}
