/*
 * Syncs custom field values through the generic set-based processor, keyed on each value's ID.
 */
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace QualaNor.Core.Sync.Processors;

public class CustomFieldValueSyncProcessor : DbSetSyncProcessor<CustomFieldValue>
{
	/// <summary>
	/// Matching by ID alone ties a value to its row identity: changes to its content leave the key
	/// unchanged, and two values with the same content but different IDs stay distinct.
	/// </summary>
	protected override ISyncEqualityComparer<CustomFieldValue> EntityComparer { get; } = new EntityEqualityComparer<CustomFieldValue>(
	                                                                                                                                      m => new { m.ID }
	                                                                                                                                     );

	public CustomFieldValueSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<CustomFieldValue> DbSet => db.CustomFieldValues;
}
