/*
 * Pairs client and host sync entries by an equality test, formats an entry for logs, and rewrites
 * foreign-key values in tracked entities when an entity's ID changes. Both public PairWith
 * overloads go through one private iterator that takes each matched host entry out of a working
 * list, so it cannot be paired again. Host entries left unmatched are yielded last.
 * UpdateReferences uses EF Core metadata to find the foreign keys that point at an entity type and
 * sets their values by reflection.
 */
using Sylenix;
using Sylenix.Observable.Interfaces;
using Sylenix.Collections;
using Sylenix.Linq;
using Microsoft.EntityFrameworkCore.Metadata;

namespace QualaNor.Core.Sync.Extensions;

public static class SyncEntryExtensions
{
	/// <summary>
	/// Entries match when the comparer finds their entities equal.
	/// </summary>
	public static IEnumerable<SyncEntryPair<TEntity>> PairWith<TEntity>(
		this IEnumerable<ISyncEntry<TEntity>> clientEntries,
		IEnumerable<ISyncEntry<TEntity>> hostEntries,
		IEqualityComparer<TEntity> comparer)
		where TEntity : class, ISyncableEntity =>
		PairWith(clientEntries, hostEntries, comparer, m => m.Entity);
	
	/// <summary>
	/// Entries match when the comparer finds the entries themselves equal.
	/// </summary>
	public static IEnumerable<SyncEntryPair<TEntity>> PairWith<TEntity>(
		this IEnumerable<ISyncEntry<TEntity>> clientEntries,
		IEnumerable<ISyncEntry<TEntity>> hostEntries,
		IEqualityComparer<ISyncEntry<TEntity>> comparer)
		where TEntity : class, ISyncableEntity =>
		PairWith(clientEntries, hostEntries, comparer, m => m);
	
	/// <summary>
	/// Runs lazily as it is enumerated. Example: client [A,B] and host [B2,C], where only B equals
	/// B2, gives (A,null), (B,B2), (null,C).
	/// </summary>
	private static IEnumerable<SyncEntryPair<TEntity>> PairWith<TEntity, TCompare>(
		this IEnumerable<ISyncEntry<TEntity>> clientEntries,
		IEnumerable<ISyncEntry<TEntity>> hostEntries,
		IEqualityComparer<TCompare> comparer,
		Func<ISyncEntry<TEntity>, TCompare> compareSelector)
		where TEntity : class, ISyncableEntity
	{
		// Works on a copy, so removing matches leaves the caller's sequence untouched.
		var unusedHostEntries = hostEntries.ToList();
		
		foreach (var clientEntry in clientEntries)
		{
			if (unusedHostEntries.Any(
				hostEntry => comparer.Equals(compareSelector(clientEntry), compareSelector(hostEntry)),
				out var hostEntry))
			{
				// Without this removal, a second equal client entry could pair with the same host
				// entry.
				unusedHostEntries.Remove(hostEntry);
				
				yield return new SyncEntryPair<TEntity> { ClientEntry = clientEntry, HostEntry = hostEntry };
			}
			else
			{
				yield return new SyncEntryPair<TEntity> { ClientEntry = clientEntry, HostEntry = null };
			}
		}
		
		foreach (var entry in unusedHostEntries)
		{
			yield return new SyncEntryPair<TEntity> { ClientEntry = null, HostEntry = entry };
		}
	}
	
	/// <summary>
	/// One line for logs, e.g. "Modify Sensor 2f1c... (QualaNor.Core.Sync.Processors.AssetSyncProcessor)".
	/// </summary>
	public static string ToDebugString(this ISyncEntry entry)
		=> entry == null ? "(none)" : $"{entry.ChangeType} {entry.EntityClrType?.Name} {entry.EntityId} ({entry.SyncProcessorFullName})";

	/// <summary>
	/// Updates entity IDs in referencing entities. Only supports single-member keys.
	/// </summary>
	/// <param name="entries"></param>
	/// <param name="entityType"></param>
	/// <param name="oldId"></param>
	/// <param name="newId"></param>
	public static void UpdateReferences(this IReadOnlyCollection<ISyncEntry> entries, IEntityType entityType, Guid oldId, Guid newId)
	{
		var referencingForeignKeys = entityType.GetReferencingForeignKeys();
		
		foreach (var foreignKey in referencingForeignKeys)
		{
			// Throws at the first composite key; values already set for earlier keys stay changed.
			if (foreignKey.Properties.Count > 1)
				throw new NotSupportedException("Updating referencing foreign keys with more than one property is not supported.");
			
			var property = foreignKey.Properties.Single();
			
			var declaringClrType = foreignKey.DeclaringEntityType.ClrType;
			
			// Keeps entities whose runtime type is a base or subtype of the key's declaring type.
			var entriesToUpdate = entries
				.Where(m => m.Entity != null)
				.Where(m => m.Entity.GetType().IsAssignableFrom(declaringClrType) || declaringClrType.IsAssignableFrom(m.Entity.GetType()))
				.ToArray();
			
			foreach (var entry in entriesToUpdate)
			{
				if (!entry.EntityClrType.Is(property.DeclaringType.ClrType))
					continue;
			
				var oldValue = property.PropertyInfo.GetValue(entry.Entity);
				// Guid.Equals(object) is false for null or non-Guid values, so only values equal
				// to oldId are replaced.
				if (oldId.Equals(oldValue))
					property.PropertyInfo.SetValue(entry.Entity, newId);
			}
		}
	}
}
