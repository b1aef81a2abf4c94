/*
 * Syncs batch move criteria through the generic set-based processor, matching each criterion by
 * its runtime class and the rule it belongs to.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class BatchMoveCriterionSyncProcessor : DbSetSyncProcessor<BatchMoveCriterion>
{
	/// <summary>
	/// GetType returns the runtime type, so a rule can hold one criterion of each derived class:
	/// two criteria of different classes under rule 8 get different keys, but two of the same class
	/// under rule 8 collide.
	/// </summary>
	protected override ISyncEqualityComparer<BatchMoveCriterion> EntityComparer { get; } = new EntityEqualityComparer<BatchMoveCriterion>(
	                                                                                                                                      m => new {
	                                                                                                                                           Type = m.GetType(),
	                                                                                                                                           m.MoveOperationRuleId
	                                                                                                                                          }
	                                                                                                                                     );

	public BatchMoveCriterionSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<BatchMoveCriterion> DbSet => db.BatchMoveCriteria;
}
