using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

/// <summary>
/// Keeps assets of every kind (sensors, radioactive sources, custom assets) aligned; an asset is
/// the same on both sides when its type and serial number match.
/// </summary>
public class AssetSyncProcessor : DbSetSyncProcessor<Asset>
{
	protected override ISyncEqualityComparer<Asset> EntityComparer { get; } = new EntityEqualityComparer<Asset>(m => new { m.AssetTypeId, m.SerialNo });

	public AssetSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<Asset> DbSet => db.Assets;
}
