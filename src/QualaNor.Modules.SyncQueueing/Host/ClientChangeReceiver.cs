/*
 * Applies a batch of change payloads sent by a sync client to the host database and saves them
 * together. It finds the SyncChangeTrackingMiddleware in the context's save pipeline and sets the
 * client's originator id on its options. It then lets the context see deleted rows and skips save
 * validation. Each payload is applied in the order given through ApplyChange, and SaveChanges is
 * called once at the end. The caller owns the context, and IncludeDeleted is reset even when
 * applying or saving throws.
 */
using Sylenix.Linq;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Database;
using QualaNor.Core.Database.SavePipeline.Middleware;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using static QualaNor.Modules.SyncQueueing.Extensions.DbContextExtensions;
using static Sylenix.Logging.LogHelper;

namespace QualaNor.Modules.SyncQueueing.Host;

public class ClientChangeReceiver
{
    /// <summary>
    /// Resolved on each access rather than stored in a static field.
    /// </summary>
    static ILogger log => GetLogger<ClientChangeReceiver>();
    readonly CoreDbContext db;

    public ClientChangeReceiver(CoreDbContext dbContext)
    {
        this.db = dbContext;
    }

    public void ProcessClientChanges(Guid syncClientOriginatorId, IReadOnlyCollection<SyncChangePayload> changeResponses)
    {
        log.Trace(m => m("Processing {0} changes received from the client...", changeResponses.Count));
        // Timed only for the final trace message, which reports the whole batch in milliseconds.
        var sw = Stopwatch.StartNew();
        // Without this middleware there is nowhere to record the originator id, so the method
        // throws before any payload touches the context.
        if(!db.SaveChangesPipeline.Middlewares
            .OfType<SyncChangeTrackingMiddleware>()
            .Any(out var syncChangeTrackingMiddleware))
        {
            throw new InvalidOperationException("The save pipeline does not contain the SyncChangeTrackingMiddleware, which is required for processing host changes. Ensure that the SyncChangeTrackingMiddleware is registered in the save pipeline.");
        }
        // Set before any change is applied so that the save below sees which client the changes
        // came from.
        syncChangeTrackingMiddleware.Options.SyncClientOriginatorId = syncClientOriginatorId;
        try
        {
            // Deleted rows must be visible while changes are applied so that ApplyChange can reach
            // them. The finally block turns this off again.
            db.IncludeDeleted = true;
            db.SaveChangesOptions.SuppressValidation = true;

            foreach (var changeResponse in changeResponses)
            {
                log.Trace(m => m("Received {0} ({1}) change from the client. (changeNo: {2})", 
                    changeResponse.ChangeEntry.EntityClrTypeFullName, changeResponse.ChangeEntry.ChangeType, changeResponse.ChangeEntry.ChangeNo));

                // Changes are applied in the order given. A throw here skips SaveChanges for the
                // whole batch.
                db.ApplyChange(changeResponse);
            }

            // A single save for the whole batch, after every payload has been applied.
            db.SaveChanges();
        }
        finally
        {
            db.IncludeDeleted = false;
        }

        log.Trace(m => m("Processed {0} changes received from the client in {1:0.00}ms.", changeResponses.Count, sw.Elapsed.TotalMilliseconds));
    }
}
