/*
 * Looks up the orderer for an entity CLR type and reports whether one exists.
 */
namespace QualaNor.Modules.SyncQueueing.Ordering.Interfaces;

public interface IEntityOrdererResolver
{
	bool TryGet(Type entityClrType, out IEntityOrderer? orderer);
}
