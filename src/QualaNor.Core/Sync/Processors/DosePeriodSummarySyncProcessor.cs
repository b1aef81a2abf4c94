/*
 * Syncs dose period summaries through the one-way processor base, matching each summary by user,
 * period start and period type, and fixes the direction to host to client.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class DosePeriodSummarySyncProcessor : OneWaySyncProcessor<DosePeriodSummary>
{
	/// <summary>
	/// A summary is unique per user, start date and period type, so user 7 with the same start date
	/// but two different period types gives two keys.
	/// </summary>
	protected override ISyncEqualityComparer<DosePeriodSummary> EntityComparer { get; } = new EntityEqualityComparer<DosePeriodSummary>(
	                                                                                                                                   m => new {
	                                                                                                                                        m.UserId,
	                                                                                                                                        m.PeriodStartDate,
	                                                                                                                                        m.PeriodType
	                                                                                                                                       }
	                                                                                                                                  );

	public DosePeriodSummarySyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<DosePeriodSummary> DbSet => db.DosePeriodSummaries;

	/// <summary>
	/// The override returns HostToClient, so the one-way base is told these summaries flow from
	/// host to client.
	/// </summary>
	protected override SyncOperationDirection SyncOperationDirection => SyncOperationDirection.HostToClient;
}
