/*
 * Returns the sync entry key builder registered for an entity CLR type.
 */
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Interfaces;
// ReSharper disable InconsistentNaming

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding;

public interface ISyncEntryKeyBuilderFactory
{
	ISyncEntryKeyBuilder GetKeyBuilder(Type entityClrType);
}
