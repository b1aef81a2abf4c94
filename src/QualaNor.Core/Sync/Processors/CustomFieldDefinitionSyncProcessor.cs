/*
 * Syncs custom field definitions from the sensor-types library through the generic set-based
 * processor, matching rows by ID.
 */
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace QualaNor.Core.Sync.Processors;

public class CustomFieldDefinitionSyncProcessor : DbSetSyncProcessor<CustomFieldDefinition>
{
	/// <summary>
	/// With ID as the only key member, a definition keeps its match when any other field changes,
	/// but a copy with a fresh ID is seen as a different definition.
	/// </summary>
	protected override ISyncEqualityComparer<CustomFieldDefinition> EntityComparer { get; } = new EntityEqualityComparer<CustomFieldDefinition>(
	                                                                                                                                            m => new { m.ID }
	                                                                                                                                           );

	public CustomFieldDefinitionSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<CustomFieldDefinition> DbSet => db.CustomFieldDefinitions;
}
