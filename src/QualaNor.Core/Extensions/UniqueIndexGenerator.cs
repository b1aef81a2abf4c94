/*
 * Fills a unique-index property of an Entity Framework Core entity with a fresh value by
 * reflection, so the entity can be saved without breaking that index. For each unique index, only
 * one property is set. The first Guid property is preferred, then string, then DateTime, then
 * DateTimeOffset. An index with none of these throws, after any earlier indexes have already been
 * filled.
 */
using System;
using System.Linq;
using Sylenix.Serialization;
using Sylenix.Linq;
using Microsoft.EntityFrameworkCore.Metadata;


namespace QualaNor.Core.Extensions
{
	public static class UniqueIndexGenerator
	{
		public static void GenerateUniqueIndexes(IEntityType entityType, object entity)
		{
			var uniqueIndexes = entityType.GetIndexes().Where(m => m.IsUnique);
			
			foreach (IIndex index in uniqueIndexes)
			{
				IProperty[] properties = index.Properties.ToArray();

				// Guid and Guid? properties are both matched; the first such property in index
				// order gets the new value.
				if (properties.Any(m => m.PropertyInfo.PropertyType == typeof(Guid) || m.PropertyInfo.PropertyType == typeof(Guid?)))
				{
					Guid newValue = Guid.NewGuid();
					properties.First(m => m.PropertyInfo.PropertyType == typeof(Guid) || m.PropertyInfo.PropertyType == typeof(Guid?)).PropertyInfo.SetValue(entity, newValue);
				}
				else if (properties.Any(m => m.PropertyInfo.PropertyType == typeof(string)))
				{
					int? maxLength = properties.First(m => m.PropertyInfo.PropertyType == typeof(string)).GetMaxLength();
					string originalValue = Guid.NewGuid().ToString("N"); // "N" format removes dashes from GUID
					// The "N" form is 32 characters, so a max length of 20 keeps the first 20,
					// while no limit or a limit above 32 keeps all of them.
					string newValue = maxLength == null || maxLength > originalValue.Length ? originalValue : originalValue.Substring(0, (int)maxLength);
					properties.First(m => m.PropertyInfo.PropertyType == typeof(string)).PropertyInfo.SetValue(entity, newValue);
				}
				else if (properties.Any(m => m.PropertyInfo.PropertyType == typeof(DateTime) || m.PropertyInfo.PropertyType == typeof(DateTime?)))
				{
					// The current UTC time is the only value used here.
					var newValue = DateTime.UtcNow;
					properties.First(m => m.PropertyInfo.PropertyType == typeof(DateTime) || m.PropertyInfo.PropertyType == typeof(DateTime?)).PropertyInfo.SetValue(entity, newValue);
				}
				else if (properties.Any(m => m.PropertyInfo.PropertyType == typeof(DateTimeOffset) || m.PropertyInfo.PropertyType == typeof(DateTimeOffset?)))
				{
					var newValue = DateTimeOffset.UtcNow;
					properties.First(m => m.PropertyInfo.PropertyType == typeof(DateTimeOffset) || m.PropertyInfo.PropertyType == typeof(DateTimeOffset?)).PropertyInfo.SetValue(entity, newValue);
				}
				else
				{
					throw new NotSupportedException($"Unique index generation is only supported for indexes with at least one string, GUID, DateTime or DateTimeOffset property.");
				}
			}
		}	
	}
}
