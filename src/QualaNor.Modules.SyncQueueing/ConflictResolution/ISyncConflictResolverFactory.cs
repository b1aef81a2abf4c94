/*
 * Creates the conflict resolver that handles a given entity CLR type.
 */
using QualaNor.Modules.SyncQueueing.ConflictResolution.Abstractions;

namespace QualaNor.Modules.SyncQueueing.ConflictResolution;

public interface ISyncConflictResolverFactory
{
	SyncConflictResolver CreateResolverFor(Type clrType);
}
