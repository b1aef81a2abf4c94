/*
 * Deletes stored sync failures in two passes: first those older than a configured age, then any
 * beyond a configured count, keeping the newest. Each pass reads the current options once and then
 * loops, loading a batch from SyncFailures, removing it and saving, until a query returns nothing
 * or a short batch. The count pass runs second, so it counts only the rows the age pass left. Each
 * pass logs its total and elapsed time when it ends.
 */
namespace QualaNor.Modules.Sync.BackgroundServices;

using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QualaNor.Core.Database;
using QualaNor.Module.Sync.Options;
using Sylenix.Logging;
using QualaNor.Core.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
public class SyncFailurePurger
{
    private static ILogger log => LogHelper.GetLogger<SyncFailurePurger>();
    private readonly CoreDbContext db;
    private readonly IOptionsMonitor<SyncFailurePurgerOptions> optionsMonitor;

    public SyncFailurePurger(CoreDbContext coreDbContext, IOptionsMonitor<SyncFailurePurgerOptions> optionsMonitor)
    {
        this.db = coreDbContext;
        this.optionsMonitor = optionsMonitor;
    }

    public async Task Purge(CancellationToken cancellationToken)
    {
        await PurgeOldSyncFailures(cancellationToken).ConfigureAwait(false);
        await PurgeExcessSyncFailures(cancellationToken).ConfigureAwait(false);
    }

    internal async Task PurgeOldSyncFailures(CancellationToken cancellationToken)
    {
        int purgedCount = 0;
        var stopwatch = Stopwatch.StartNew();

        // Options are read once per pass, so a change made during a pass applies from the next
        // call.
        var options = optionsMonitor.CurrentValue;
        log.Debug(m => m("Purging old sync failures..."));

        while (true)
        {
            // The cutoff is recomputed for each batch from the current UTC time. With a Cutoff of
            // 30 days, rows created more than 30 days before this moment are picked, oldest first.
            var cutoff = DateTime.UtcNow.Subtract(options.Cutoff);
            var syncFailures = db.SyncFailures
                .Where(m => m.DateCreated < cutoff)
                .OrderBy(m => m.DateCreated)
                .Take(options.BatchSize)
                .ToArray();

            if (syncFailures.Length == 0)
            {
                break;
            }

            var batchCount = syncFailures.Length;
            log.Trace(m => m("Purging a batch of {0:N0} old sync failures...", batchCount));
            db.RemoveRange(syncFailures);
            db.SaveChanges();
            log.Trace(m => m("Purged a batch of {0:N0} old sync failures.", batchCount));
            purgedCount += batchCount;

            // A batch smaller than BatchSize means no matching rows were left, so the loop ends
            // without one more empty query. A BatchSize of zero gives an empty batch and ends the
            // loop at once.
            if (syncFailures.Length < options.BatchSize)
            {
                break;
            }
        }

        if (purgedCount != 0)
        {
            log.Info(
                m => m(
                    "Purged {0:N0} old sync failures in {1:0.00}ms.",
                    purgedCount,
                    stopwatch.Elapsed.TotalMilliseconds
                )
            );
        }
        else
        {
            log.Debug(m => m("No old sync failures to purge."));
        }

        stopwatch.Stop();
    }
    
    internal async Task PurgeExcessSyncFailures(CancellationToken cancellationToken)
    {
        int purgedCount = 0;
        var stopwatch = Stopwatch.StartNew();

        var options = optionsMonitor.CurrentValue;
        log.Debug(m => m("Purging excess sync failures..."));

        while (true)
        {
            // Skipping the newest MaxFailuresToKeep rows leaves the excess, which Reverse puts
            // oldest first before a batch is taken. With 1000 rows, 800 to keep and batches of
            // 100, two full batches delete the 200 oldest rows, and the third query skips all 800
            // and returns none.
            var syncFailures = db.SyncFailures
                .OrderByDescending(m => m.DateCreated)
                .Skip(options.MaxFailuresToKeep)
                .Reverse()
                .Take(options.BatchSize)
                .ToArray();

            if (syncFailures.Length == 0)
            {
                break;
            }

            var batchCount = syncFailures.Length;
            log.Trace(m => m("Purging a batch of {0:N0} excess sync failures...", batchCount));
            db.RemoveRange(syncFailures);
            db.SaveChanges();
            log.Trace(m => m("Purged a batch of {0:N0} excess sync failures.", batchCount));
            purgedCount += batchCount;

            if (syncFailures.Length < options.BatchSize)
            {
                break;
            }
        }        

        if (purgedCount != 0)
        {
            log.Info(
                m => m(
                    "Purged {0:N0} excess sync failures in {1:0.00}ms.",
                    purgedCount,
                    stopwatch.Elapsed.TotalMilliseconds
                )
            );
        }
        else
        {
            log.Debug(m => m("No excess sync failures to purge."));
        }

        stopwatch.Stop();
    }
}
