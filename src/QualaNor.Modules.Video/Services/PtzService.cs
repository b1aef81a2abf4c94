/*
 * Keeps the stored PTZ status of each live feed current by polling. LiveFeedMonitor holds one
 * LiveFeedManager per feed ID: it seeds them from the database, then replaces or removes them as
 * saved changes add, modify or delete feeds. Each manager runs a background loop that reloads its
 * feed and, when the feed has a PTZ protocol, asks a shared cached IPtzService to update the
 * feed's status row, then saves it. Disposing a manager cancels its loop and evicts that feed's
 * cached service.
 */
using Sylenix.Logging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Video;
using QualaNor.Modules.Video.Models;
using QualaNor.Modules.Video.Models.PTZ;
using QualaNor.Observable.Models;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Modules.Video.Services;

public static class PtzServiceCache
{
    /// <summary>
    /// Keyed by live feed ID and shared by every manager; an entry lasts until
    /// LiveFeedManager.Dispose removes it for its feed.
    /// </summary>
    private static ConcurrentDictionary<Guid, IPtzService> Cache { get; set; } = new();

    public static async Task<IPtzService> GetOrAdd(LiveFeed liveFeed)
    {
        // The factory sees only the feed passed on the first call for an ID; later calls return
        // the existing service whatever feed they pass. InitializeAsync is awaited on every call,
        // not only after creation.
        var ptzService = Cache.GetOrAdd(liveFeed.ID, _ => PtzServiceFactory.Create(liveFeed));
        await ptzService.InitializeAsync().ConfigureAwait(false);
        return ptzService;
    }

    public static void Remove(Guid liveFeedId)
    {
        _ = Cache.TryRemove(liveFeedId, out _);
    }
}

public class LiveFeedManager : IDisposable
{
    private readonly ILogger log;

    private Task? syncLoop;

    private readonly CancellationTokenSource cts = new();

    private readonly Sylenix.CS.Universal.Concurrency.ActionMutex disposeMutex = new();

    private readonly Guid liveFeedId;

    public LiveFeedManager(Guid liveFeedId)
    {
        // Doubled braces leave a literal {0} in the format string, so the format keeps a slot for
        // the message ahead of the feed ID.
        var loggerFormat = $"{{0}} (liveFeedId: {liveFeedId})";
        this.log = LogHelper.GetLogger<LiveFeedManager>().WithFormat(loggerFormat);
        this.liveFeedId = liveFeedId;
    }

    public void Dispose()
    {
        // Cancel and dispose of the token source run at most once however often Dispose is called;
        // the cache removal below runs on every call.
        disposeMutex.InvokeOnce(() =>
        {
            this.cts.Cancel();
            this.cts.Dispose();
        });

        PtzServiceCache.Remove(liveFeedId);
    }

    public bool IsStopRequested => cts.IsCancellationRequested;
    /// <summary>
    /// False before Start because syncLoop is null, and false again once the loop task has
    /// completed.
    /// </summary>
    public bool IsLooping => (syncLoop?.IsCompleted ?? true) == false;

    public void Start()
    {
        // Don't start if it has already stopped
        if (IsStopRequested)
            throw new InvalidOperationException("Cannot start once stopped.");

        // Don't start more than once
        if (IsLooping)
            throw new InvalidOperationException("Cannot start more than once.");

        // Sync runs synchronously up to its Task.Yield, so the start message is logged on the
        // caller's thread before Start returns.
        syncLoop = Sync();
    }

    private async Task Sync()
    {
        log.Info(m => m("Sync loop started."));

        /*
         * Forces this async method to return back to the caller so
         * the calling thread can continue execution without waiting
         * for the loop to complete.
         */
        await Task.Yield();

        while (!IsStopRequested)
        {
            try
            {
                // A new context on each pass means the feed and its status are read fresh rather
                // than from an earlier pass's change tracker.
                using var db = new CoreDbContext(AuthContext.FullSystemAccess);

                var liveFeed = await db.LiveFeeds.FindAsync(liveFeedId).ConfigureAwait(false);

                // Skip if the live feed doesn't exist
                if (liveFeed is null)
                {
                    log.Warn(m => m("Live feed not found in database, skipping sync."));
                    continue;
                }

                // Feeds without a PTZ protocol never create a service; for them a pass only
                // re-reads the feed.
                if (liveFeed.PtzProtocol != PtzProtocol.None)
                {
                    var ptzService = await PtzServiceCache.GetOrAdd(liveFeed).ConfigureAwait(false);
                    GetPtzStatus(ptzService, liveFeed, db);
                }

                // The token lets Dispose end the wait at once by throwing
                // OperationCanceledException, which the first catch absorbs so the while condition
                // can then see the stop request.
                await Task.Delay(TimeSpan.FromSeconds(10), cts.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (IsStopRequested)
            {
                log.Warn(m => m("Sync loop canceled."));
            }
            catch (Exception e)
            {
                // Any other failure, including a cancellation seen while no stop is requested, is
                // logged and the loop goes on with its next pass.
                log.Error(m => m("Unexpected error in sync loop."), e);
            }
        }

        log.Info(m => m("Sync loop ended."));
    }


    /// <summary>
    /// Updates the stored PTZ status of the live feed
    /// </summary>
    private void GetPtzStatus(IPtzService ptzService, LiveFeed liveFeed, CoreDbContext db)
    {
        // Single throws if the status row is missing or repeated; the sync loop logs that and
        // tries again on a later pass.
        var status = db.LiveFeedStatuses.Single(x => x.ID == liveFeed.StatusId);
        ptzService.UpdateStatus(status);
        _ = db.SaveChanges();
    }
}

public class LiveFeedMonitor : IDisposable
{
    readonly ILogger<LiveFeedMonitor> logger;
    /// <summary>
    /// One manager per live feed ID; replaced or removed managers are disposed, which stops their
    /// loops.
    /// </summary>
    readonly Sylenix.CS.Universal.Concurrency.ThreadSafeDictionary<Guid, LiveFeedManager> liveFeedManagers = new();

    public LiveFeedMonitor(ILogger<LiveFeedMonitor> logger)
    {
        this.logger = logger;
        // Subscribing before the initial query means a feed saved during seeding still reaches
        // AddOrUpdateManager; a feed reached both ways just has its manager replaced.
        Sylenix.Observable.ObservableDbTracker.SavedChanges += ObservableDbTracker_SavedChanges;

        using var db = new CoreDbContext(AuthContext.FullSystemAccess);
        var liveFeedIds = db.LiveFeeds.Select(m => m.ID);
        foreach (var id in liveFeedIds)
            AddOrUpdateManager(id);
    }

    private void RemoveManager(Guid liveFeedId)
    {
        _ = liveFeedManagers.Remove(liveFeedId, out var oldManager);
        oldManager?.Dispose();
    }

    private void AddOrUpdateManager(Guid liveFeedId)
    {
        liveFeedManagers.AddOrUpdate(
            liveFeedId,
            id =>
            {
                var newManager = new LiveFeedManager(id);
                newManager.Start();
                return newManager;
            },
            (id, oldManager) =>
            {
                // Disposing the old manager also evicts the cached PTZ service, so the new
                // manager's first pass builds one from the current feed.
                oldManager?.Dispose();
                var newManager = new LiveFeedManager(id);
                newManager.Start();
                return newManager;
            }
        );
    }

    private void ObservableDbTracker_SavedChanges(object? sender, Sylenix.Observable.EventArguments.SavedChangesEventArgs? e)
    {
        if (e is not null)
        {
            // Modified entries expose their entity through Entity, while added and deleted items
            // arrive as entities. Every added or modified feed restarts its manager, whichever
            // columns changed.
            var modifiedItems = e.ModifiedItems.Select(m => m.Entity).OfType<LiveFeed>();
            var addedItems = e.NewItems.OfType<LiveFeed>();
            var allUpdatedItems = modifiedItems.Concat(addedItems);

            foreach (var item in allUpdatedItems)
                AddOrUpdateManager(item.ID);

            var deletedItems = e.OldItems.OfType<LiveFeed>();
            foreach (var item in deletedItems)
                RemoveManager(item.ID);
        }
    }

    public void Dispose()
    {
        Sylenix.Observable.ObservableDbTracker.SavedChanges -= ObservableDbTracker_SavedChanges;
    }
}
