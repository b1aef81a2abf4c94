using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.DataIntegration.Converters;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;
namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders
{
	/// <summary>
	/// The key combines facility, customer and module, so each scope holds one row per module.
	/// </summary>
	public  class ScopedModuleKeyBuilder: SyncEntryKeyBuilder<ScopedModule>
	{
		public override byte[] GenerateKey(CoreDbContext dbContext, ScopedModule entity)
		{
			return HashConverter.Sha256Convert(entity.FacilityId, entity.CustomerId, entity.ModuleId);
		}
	}
}
