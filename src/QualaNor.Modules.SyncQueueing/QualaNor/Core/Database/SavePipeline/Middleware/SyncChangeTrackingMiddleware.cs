/*
 * Runs sync change tracking inside the save pipeline: for a CoreDbContext, a new tracker built
 * with this instance's shared Options records changes before control passes to the next step.
 */
using QualaNor.Core.Database;
using QualaNor.Core.Database.SavePipeline.Middleware.Interfaces;
using QualaNor.Modules.SyncQueueing;

namespace QualaNor.Core.Database.SavePipeline.Middleware;

public sealed class SyncChangeTrackingMiddleware : ISaveChangesMiddleware
{
    public SyncChangeTrackerOptions Options { get; } = new();

    public async ValueTask<int> InvokeAsync(SaveChangesContext context, SaveChangesDelegate next, CancellationToken cancellationToken )
    {
        // Any other context type skips tracking and passes straight through.
        if (context.DbContext is CoreDbContext coreDbContext)
        {
            var tracker = new SyncChangeTracker(coreDbContext, Options);
            tracker.TrackChanges();
        }

        return await next(cancellationToken).ConfigureAwait(false);
    }
}
