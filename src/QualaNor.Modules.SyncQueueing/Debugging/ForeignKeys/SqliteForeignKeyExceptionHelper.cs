/*
 * Builds a ForeignKeyAnalysis for a sync change by going through each foreign key that
 * GetAllForeignKeys returns for the entity's EF Core type. For each key it reads the entity's key
 * values by reflection and tries to find the referenced principal row through the DbContext. The
 * payload overload resolves the entity type from the change entry and passes it to the entity
 * overload. That overload turns the lazy relationship sequence into an array, so each lookup runs
 * once. Lookup errors are logged at debug level and leave the principal null instead of stopping
 * the analysis.
 */
using Sylenix.Logging;
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Extensions;
using QualaNor.Modules.SyncQueueing.Extensions;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.Extensions.Logging;

namespace QualaNor.Modules.SyncQueueing.Debugging.ForeignKeys;

public static class SqliteForeignKeyExceptionHelper
{
	private static ILogger log => LogHelper.GetLogger(nameof(SqliteForeignKeyExceptionHelper));

	public static ForeignKeyAnalysis Analyze(DbContext dbContext, SyncChangePayload syncChangePayload)
	{
		var entityType = dbContext.Model.FindEntityType(syncChangePayload.ChangeEntry);
		var result = Analyze(dbContext, entityType, syncChangePayload.Entity);
		return result;
	}

	public static ForeignKeyAnalysis Analyze(DbContext dbContext, IEntityType? entityType, object entity)
	{
		var relationships = GetForeignRelationships(dbContext, entityType, entity);
		var analysis = new ForeignKeyAnalysis
		{
			Entity = entity,
			ForeignRelationships = relationships.ToArray(),
		};
		return analysis;
	}

	private static IEnumerable<ForeignRelationship> GetForeignRelationships(DbContext dbContext, IEntityType? entityType, object entity)
	{
		var foreignKeys = entityType.GetAllForeignKeys();

		foreach (var fk in foreignKeys)
		{
			var fkProps = fk.Properties;
			var principalEntityType = fk.PrincipalEntityType;
			var principalKeyProps = fk.PrincipalKey.Properties;

			// get values from main entity for fk fields
			var fkValues = fkProps
				.Select(p =>
				{
					// Values are read by CLR property name, so a foreign key property with no
					// matching public CLR property gives null for that position.
					var propInfo = entity.GetType().GetProperty(p.Name);
					return propInfo?.GetValue(entity);
				})
				.ToArray();

			// Skip if fkValues are all default/null
			object? principalEntity = null;
			// A key counts as unset when every part is null or equals its type's default, e.g. an
			// int of 0; then no lookup is made and the principal stays null.
			if (fkValues.All(v => v == null || (v.GetType().IsValueType && v.Equals(Activator.CreateInstance(v.GetType())))))
			{
				log.Debug(m => m("Foreign key to '{0}' has default/null values — skipping lookup.", principalEntityType.Name));
			}
			else
			{
				try
				{
					// The key values are in the order of the foreign key properties, which matches
					// them to the principal key parts; Find looks at tracked entities before
					// querying.
					principalEntity = dbContext.Find(principalEntityType.ClrType, fkValues);
					if (principalEntity != null)
						log.Debug(m => m("Found related entity of type '{0}': {1}", principalEntityType.Name, principalEntity));
					else
						log.Debug(m => m("No related entity found in DB for foreign key to '{0}' with values: {1}", principalEntityType.Name, string.Join(", ", fkValues)));
				}
				catch (Exception ex)
				{
					// The exception is logged and swallowed so the remaining foreign keys are
					// still analysed.
					log.Debug(m => m("Error looking up related entity of type '{0}'", principalEntityType.Name), ex);
				}
			}

			// One relationship is yielded for every foreign key, including skipped and failed
			// ones, whose PrincipalEntity is then null.
			yield return new ForeignRelationship
			{
				ForeignKey = fk,
				PrincipalEntity = principalEntity,
			};
		}
	}
}
