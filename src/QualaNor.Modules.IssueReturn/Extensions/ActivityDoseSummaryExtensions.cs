/*
 * Adds per-activity dose adjustments into summary rows that an EF Core DbSet tracks.
 * UpdateDoseSummaries groups the adjustments by activity and calls GetOrAddDoseSummary, which
 * looks for a row the context already tracks, then queries the database, and otherwise adds a new
 * tracked row. The changes reach the database only when the caller saves the context.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.DbModels.DoseSummaries;

namespace QualaNor.Modules.IssueReturn.Extensions;

public static class ActivityDoseSummaryExtensions
{
	public static void UpdateDoseSummaries(this DbSet<ActivityDoseSummary> activityDoseSummaries, IEnumerable<DoseSummaryAdjustment> doseSummaryAdjustments)
	{
		foreach (var group in doseSummaryAdjustments.GroupBy(m => m.ActivityId))
		{
			// An adjustment with a null ActivityId makes this throw.
			var activityId = group.Key!.Value;
			var doseSummary = activityDoseSummaries.GetOrAddDoseSummary(activityId);

			doseSummary.Hp10Dose += group.Sum(a => a.Hp10Dose);
			doseSummary.Hp07Dose += group.Sum(a => a.Hp07Dose);
		}
	}

	public static ActivityDoseSummary? GetDoseSummary(this DbSet<ActivityDoseSummary> activityDoseSummaries, Guid activityId)
	{
		Expression<Func<ActivityDoseSummary, bool>> pred = d => d.ActivityId == activityId;
		// Searching Local first finds rows added but not yet saved, so an activity is never added
		// twice; the database query cannot see such rows.
		var result = activityDoseSummaries.Local.FirstOrDefault(pred.Compile()) ?? activityDoseSummaries.FirstOrDefault(pred);

		return result;
	}

	public static ActivityDoseSummary GetOrAddDoseSummary(this DbSet<ActivityDoseSummary> activityDoseSummaries, Guid activityId)
	{
		var result = activityDoseSummaries.GetDoseSummary(activityId);

		if (result == null)
		{
			result = new ActivityDoseSummary { ActivityId = activityId };
			activityDoseSummaries.Add(result);
		}

		return result;
	}
}
