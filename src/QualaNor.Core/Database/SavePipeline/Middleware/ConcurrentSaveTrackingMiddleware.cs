/*
 * Tracks how many saves are running at once across the process and, when a save starts while
 * another is still running, logs a warning with per-type change counts for this save and the
 * others. A shared counter and a shared map of save summaries are raised before calling the next
 * pipeline step and lowered in a finally block. A successful save also logs its elapsed time at
 * Trace level.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Database.SavePipeline.Middleware.Interfaces;

namespace QualaNor.Core.Database.SavePipeline.Middleware
{
    public sealed class ConcurrentSaveTrackingMiddleware: ISaveChangesMiddleware
    {
        private readonly ILogger<ConcurrentSaveTrackingMiddleware> log;
        /// <summary>
        /// Static, so it is shared by every instance and DbContext in the process; each entry is
        /// keyed by a fresh Guid per save, so entries never collide.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, string> inFlightSaveSummaries = new();
        private static int concurrentSaveCount;
        private const LogLevel LOG_LEVEL = LogLevel.Warning;

        public ConcurrentSaveTrackingMiddleware(ILogger<ConcurrentSaveTrackingMiddleware> logger)
        {
            log = logger;
        }

        public async ValueTask<int> InvokeAsync(SaveChangesContext context, SaveChangesDelegate next, CancellationToken cancellationToken)
        {
            var saveId = Guid.NewGuid();
            // Increment returns the count including this save: a lone save gets 1 and logs
            // nothing, while a save starting during one other save gets 2 and reports 1 other.
            var concurrentSaves = Interlocked.Increment(ref concurrentSaveCount);
            // Built before next runs, so it counts the pending Added, Modified and Deleted entries
            // rather than the state left after saving.
            var changeSummary = BuildChangeSummary(context);
            // Taken before this save adds itself, so it holds only other saves; it can be empty
            // while the counter is above 1 when another save has incremented but not yet stored
            // its summary, which the fallback text covers.
            var otherSaveSummaries = inFlightSaveSummaries.Values.ToArray();
            inFlightSaveSummaries[saveId] = changeSummary;

            try
            {
                if (concurrentSaves > 1 && log.IsEnabled(LogLevel.Warning))
                {
                    var otherSaves = otherSaveSummaries.Length != 0
                                              ? string.Join(" | ", otherSaveSummaries)
                                              : "(unknown - other save(s) did not report their changes)";
                    log.Log(LOG_LEVEL, "A SaveChanges operation is starting while {ConcurrentSaves} other save operation(s) are already in-flight. This can lead to database contention (e.g. 'database is locked' errors with SQLite). Changes being saved: {ChangeSummary}. Other in-flight save(s): {OtherSaves}", concurrentSaves - 1, changeSummary, otherSaves);
                }

                var stopwatch = Stopwatch.StartNew();
                var result = await next(cancellationToken).ConfigureAwait(false);
                stopwatch.Stop();

                if (log.IsEnabled(LogLevel.Trace))
                {
                    log.Log(LogLevel.Trace, "SaveChanges completed in {ElapsedMs:0.00}ms with {ConcurrentSaves} other concurrent save operation(s) in-flight at the time this one started. Changes saved: {ChangeSummary}", stopwatch.Elapsed.TotalMilliseconds, concurrentSaves - 1, changeSummary);
                }

                return result;
            }
            finally
            {
                // Runs whether next succeeds, throws or is cancelled; without it the counter would
                // stay raised and every later save would be reported as concurrent.
                inFlightSaveSummaries.TryRemove(saveId, out _);
                Interlocked.Decrement(ref concurrentSaveCount);
            }
        }

        /// <summary>
        ///     Produces a short human-readable summary of the entities about to be saved, grouped by entity type and
        ///     state - e.g. "Asset (added: 1, modified: 3), PortableRecord (modified: 1)".
        /// </summary>
        private static string BuildChangeSummary(SaveChangesContext context)
        {
            // Value tuples are copied out of the dictionary, so counts is changed locally and
            // written back after the switch; TryGetValue leaves it at (0, 0, 0) for a newly seen
            // type.
            var grouped = new Dictionary<string, (int Added, int Modified, int Deleted)>();
            foreach (var entry in context.DbContext.ChangeTracker.Entries())
            {
                // Unchanged and Detached entries are not being written, so they are left out of
                // the summary.
                if (entry.State != EntityState.Added && entry.State != EntityState.Modified && entry.State != EntityState.Deleted)
                {
                    continue;
                }

                var typeName = entry.Entity.GetType().Name;
                grouped.TryGetValue(typeName, out var counts);
                switch (entry.State)
                {
                    case EntityState.Added:
                        counts.Added++;
                        break;
                    case EntityState.Modified:
                        counts.Modified++;
                        break;
                    case EntityState.Deleted:
                        counts.Deleted++;
                        break;
                }
                grouped[typeName] = counts;
            }

            if (grouped.Count == 0)
            {
                return "(none)";
            }

            var builder = new StringBuilder();
            // The largest total of added, modified and deleted comes first, e.g. a type with 4
            // changes before one with 1.
            foreach (var (typeName, counts) in grouped.OrderByDescending(kvp => kvp.Value.Added + kvp.Value.Modified + kvp.Value.Deleted))
            {
                if (builder.Length > 0)
                {
                    builder.Append(", ");
                }

                builder.Append(typeName).Append(" (");
                // Zero counts are omitted; every group has at least one nonzero count because only
                // the three counted states reach the dictionary.
                var parts = new List<string>();
                if (counts.Added > 0)
                {
                    parts.Add($"added: {counts.Added}");
                }
                if (counts.Modified > 0)
                {
                    parts.Add($"modified: {counts.Modified}");
                }
                if (counts.Deleted > 0)
                {
                    parts.Add($"deleted: {counts.Deleted}");
                }
                builder.Append(string.Join(", ", parts)).Append(')');
            }

            return builder.ToString();
        }
    }
}
