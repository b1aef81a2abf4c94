/*
 * Binds custom provider definitions to the do-nothing processor base while still giving it an
 * ID-based key comparer.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class CustomProviderDefinitionSyncProcessor : DoNothingSyncProcessor<CustomProviderDefinition>
{
	/// <summary>
	/// Overrides the comparer the base exposes, and the projection keeps only ID, so definitions
	/// are told apart by ID regardless of their other fields.
	/// </summary>
	protected override ISyncEqualityComparer<CustomProviderDefinition> EntityComparer { get; } = new EntityEqualityComparer<CustomProviderDefinition>(
	                                                                                                                                                   m => new { m.ID }
	                                                                                                                                                  );

	public CustomProviderDefinitionSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<CustomProviderDefinition> DbSet => db.CustomProviderDefinitions;
}
