/*
 * Turns pending issue/return record changes in an EF Core change tracker into dose summary
 * adjustments. A modified or deleted record that had been returned with a result gives a negative
 * adjustment from its original values. An added or modified returned record gives a positive one
 * from its current values, so an edit reverses the old dose and adds the new one. Zero-dose
 * entries are dropped, and two wrappers keep only those with an activity or a user. It has to run
 * before SaveChanges, because saving resets the tracked states.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.SensorTypes;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Modules.IssueReturn.Extensions
{
    public static class DoseSummaryCoreDbContextExtensions
    {
        public static IReadOnlyCollection<DoseSummaryAdjustment> GetDoseSummaryAdjustments(this CoreDbContext coreDbContext)
        {
            var changes = new List<DoseSummaryAdjustment>();
            foreach (EntityEntry<IssueReturnRecord> entry in coreDbContext.ChangeTracker.Entries<IssueReturnRecord>())
            {
                if (entry.State == EntityState.Modified || entry.State == EntityState.Deleted)
                {
                    // ToObject builds an instance from the original tracked values, so the old
                    // user, date and result ID are read even after edits.
                    object? originalValue = entry.OriginalValues.ToObject();
                    if (originalValue is not IssueReturnRecord oldRecord)
                    {
                        throw new InvalidOperationException("Unable to determine the old issue/return record.");
                    }

                    if (oldRecord.DateReturned != null)
                    {
                        if (oldRecord.ReturnResultId != null)
                        {
                            // Uses the navigation if it is loaded, otherwise queries by ID; a
                            // missing result throws.
                            SensorResult result =
                                oldRecord.ReturnResult ??
                                coreDbContext.SensorResults.FirstOrDefault(m => m.ID == oldRecord.ReturnResultId) ??
                                throw new NullReferenceException($"Unable to find a sensor result with ID '{oldRecord.ReturnResultId}'.");

                            // Negated so that removing or editing the record takes its old dose
                            // out of the summary. A null Hp07Dose stays null through negation and
                            // then becomes 0.
                            var change = new DoseSummaryAdjustment
                            {
                                UserId = oldRecord.UserId,
                                ActivityId = oldRecord.ActivityId,
                                Date = DateOnly.FromDateTime(oldRecord.DateReturned.Value.LocalDateTime),
                                Hp10Dose = -result.Hp10Dose,
                                Hp07Dose = -result.Hp07Dose ?? 0
                            };

                            changes.Add(change);
                        }
                    }
                }

                // A Modified entry passes both checks and yields a reversal plus a new entry; with
                // an unchanged dose of 5 these are -5 and +5, kept separately and not netted.
                if (entry.State == EntityState.Added || entry.State == EntityState.Modified)
                {
                    IssueReturnRecord newRecord = entry.Entity;
                    if (newRecord.DateReturned != null)
                    {
                        if (newRecord.ReturnResultId != null)
                        {
                            SensorResult result =
                                newRecord.ReturnResult ??
                                coreDbContext.SensorResults.FirstOrDefault(m => m.ID == newRecord.ReturnResultId) ??
                                throw new NullReferenceException($"Unable to find a sensor result with ID '{newRecord.ReturnResultId}'.");


                            // The date comes from the return time converted to the server's local
                            // time.
                            var change = new DoseSummaryAdjustment
                            {
                                UserId = newRecord.UserId,
                                ActivityId = newRecord.ActivityId,
                                Date = DateOnly.FromDateTime(newRecord.DateReturned.Value.LocalDateTime),
                                Hp10Dose = result.Hp10Dose,
                                Hp07Dose = result.Hp07Dose ?? 0
                            };

                            changes.Add(change);
                        }
                    }
                }
            }

            // Drops entries where both doses are zero; the -5 and +5 pair are each non-zero, so
            // both survive.
            DoseSummaryAdjustment[] relevantResults =
                changes
                    .Where(m => m.Hp10Dose != 0 || m.Hp07Dose != 0)
                    .ToArray();

            return relevantResults;
        }

        /// <summary>
        /// Recomputes the full list on every call, which may query SensorResults again, then keeps
        /// entries with an activity.
        /// </summary>
        public static IReadOnlyCollection<DoseSummaryAdjustment> GetActivityDoseSummaryAdjustments(this CoreDbContext coreDbContext)
        {
            IReadOnlyCollection<DoseSummaryAdjustment> results = GetDoseSummaryAdjustments(coreDbContext);
            List<DoseSummaryAdjustment> activityResults =
                results
                    .Where(m => m.ActivityId != null)
                    .ToList();

            return activityResults;
        }

        /// <summary>
        /// Recomputes the full list, then keeps entries with a user.
        /// </summary>
        public static IReadOnlyCollection<DoseSummaryAdjustment> GetUserDoseSummaryAdjustments(this CoreDbContext coreDbContext)
        {
            IReadOnlyCollection<DoseSummaryAdjustment> results = GetDoseSummaryAdjustments(coreDbContext);
            List<DoseSummaryAdjustment> activityResults =
                results
                    .Where(m => m.UserId != null)
                    .ToList();

            return activityResults;
        }
    }
}
