/*
 * Holds one orderer per entity type, rejecting duplicates when built, and resolves a type by
 * trying it, then each base class.
 */
using QualaNor.Modules.SyncQueueing.Ordering.Interfaces;

namespace QualaNor.Modules.SyncQueueing.Ordering;

public sealed class EntityOrdererResolver : IEntityOrdererResolver
{
	readonly Dictionary<Type, IEntityOrderer> cache;

	public EntityOrdererResolver(IEnumerable<IEntityOrderer> orderers)
	{
		// Checked before ToDictionary so the error names every clashing type, not just the first.
		var duplicateTypes = orderers
			.GroupBy(m => m.EntityType)
			.Where(m => m.Count() > 1)
			.Select(m => m.Key.Name);

		if (duplicateTypes.Any())
		{
			throw new ArgumentException("Duplicate IEntityOrderer implementations found for entity types: " + string.Join(", ", duplicateTypes));
		}

		cache = orderers.ToDictionary(o => o.EntityType, o => o);
	}

	public bool TryGet(Type entityClrType, out IEntityOrderer? orderer)
	{
		ArgumentNullException.ThrowIfNull(entityClrType);

		orderer = null;

		var type = entityClrType;

		// A subclass without its own orderer gets its nearest ancestor's; interfaces aren't
		// checked.
		while (type is not null)
		{
			if (cache.TryGetValue(type, out orderer))
				return true;

			type = type.BaseType;
		}

		return false;
	}
}
