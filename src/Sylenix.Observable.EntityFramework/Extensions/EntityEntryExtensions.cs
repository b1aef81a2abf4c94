using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace Sylenix.Observable.EntityFramework.Extensions
{
	public static class EntityEntryExtensions
	{
		public static bool IsModified(this EntityEntry entry) => entry.State == EntityState.Modified;

		public static bool IsModified(this PropertyEntry property) => property.IsModified;

		/// <summary>
		/// For an entry of an owned type, the entry among <paramref name="entries"/> of the entity that owns it;
		/// null for other entries or when the owner is not among them.
		/// </summary>
		public static EntityEntry FindOwnerEntry(this EntityEntry entry, IEnumerable<EntityEntry> entries)
		{
			var ownership = entry.Metadata.FindOwnership();
			if (ownership == null)
				return null;

			var foreignKeyValues = ownership.Properties.Select(p => entry.Property(p.Name).CurrentValue).ToArray();
			return entries.FirstOrDefault(m => ownership.PrincipalEntityType.IsAssignableFrom(m.Metadata)
				&& ownership.PrincipalKey.Properties.Select(p => m.Property(p.Name).CurrentValue).SequenceEqual(foreignKeyValues));
		}
	}
}
