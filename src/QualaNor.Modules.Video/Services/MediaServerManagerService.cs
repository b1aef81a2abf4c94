/*
 * Runs a background loop that reconciles one media server with the database every 10 seconds. Each
 * pass loads the server record in a new CoreDbContext, asks the server API for its status and
 * saves it if it changed. It then either refreshes each feed's path status and registers or
 * unregisters paths so the server matches the enabled feeds, or marks the feeds ServerOffline.
 * Start launches the loop once. Dispose cancels the shared token, which is passed to every delay,
 * query and API call; after that, Start throws.
 */
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Video;
using QualaNor.Modules.Video.Models;
using Task = System.Threading.Tasks.Task;

namespace QualaNor.Modules.Video.Services
{
  public class MediaServerManagerService : IDisposable
  {
    private readonly ILogger log;
    private readonly Guid mediaServerId;

    private Task? syncLoop = null;
    /// <summary>
    /// Shared by the loop, its delays and every server API and query call; cancelling it makes the
    /// loop leave at its next check.
    /// </summary>
    private readonly CancellationTokenSource cts = new CancellationTokenSource();
    private readonly ActionMutex disposeMutex = new ActionMutex();

    public MediaServerManagerService(Guid mediaServerId)
    {
      log = LogHelper.GetLogger<MediaServerManagerService>().WithFormat($"{{0}} (mediaServerId: {mediaServerId})");
      this.mediaServerId = mediaServerId;
    }

    /// <summary>
    /// Cancelling first sets IsStopRequested, so the loop exits and any later Start call throws.
    /// </summary>
    public void Dispose() => disposeMutex.InvokeOnce(() =>
    {
      cts.Cancel();
      cts.Dispose();
    });

    public bool IsStopRequested { get => cts.IsCancellationRequested; }
    /// <summary>
    /// False both before Start, when there is no task yet, and after the loop task has completed.
    /// </summary>
    public bool IsLooping { get => !(syncLoop?.IsCompleted ?? true); }
    public void Start()
    {
      if (IsStopRequested) { throw new InvalidOperationException("Cannot start once stopped."); }
      if (IsLooping) { throw new InvalidOperationException("Cannot start more than once."); }

      // Sync runs synchronously up to its first await; the returned task is kept only so IsLooping
      // can tell whether it has finished.
      syncLoop = Sync();
    }

    private async Task Sync()
    {
      log.Info(m => m("Sync loop started."));

      // Created from the first server record found and reused on every later pass, so the record's
      // settings are read once per manager; it is disposed when the loop exits.
      IMediaServerApi? serverApi = null;

      try
      {
        while (!IsStopRequested)
        {
          try
          {
            // A new context each pass reloads the server and feed rows instead of reusing entities
            // tracked in an earlier pass.
            using var db = new CoreDbContext(AuthContext.FullSystemAccess);

            var mediaServer = await db.MediaServers
              .FindAsync(mediaServerId)
              .ConfigureAwait(false);

            if (mediaServer == null)
            {
              log.Warn(m => m("Media server not found in database, skipping sync."));
              // If the token is cancelled during this wait, the delay throws, the filtered catch
              // below handles it, and the while check ends the loop.
              await Task.Delay(TimeSpan.FromSeconds(10), cts.Token).ConfigureAwait(false);
              continue;
            }

            serverApi ??= MediaServerApiFactory.Create(mediaServer);

            // Also sets mediaServer.Status in memory, so the branch below sees the status just
            // read from the server.
            await UpdateStatusAsync(serverApi, db, mediaServer).ConfigureAwait(false);

            // Feed statuses are synced before paths. As a result, feeds registered in this pass
            // are first reported as Missing, and their real status is reported on the next
            // pass, 10 seconds later.
            if (mediaServer.Status == MediaServerStatus.OK)
            {
              await SyncLiveFeedStatusesAsync(serverApi, db).ConfigureAwait(false);
              await SyncLiveFeedPathsAsync(serverApi, db).ConfigureAwait(false);
            }
            else
            {
              await ResetLiveFeedStatuses(serverApi, db).ConfigureAwait(false);
            }

            await Task.Delay(TimeSpan.FromSeconds(10), cts.Token).ConfigureAwait(false);
          }
          catch (OperationCanceledException) when (IsStopRequested)
          {
            // Reached only when a stop was requested; a cancellation without one falls to the
            // general catch and the loop retries after the back-off.
            log.Warn(m => m("Sync loop canceled."));
          }
          catch (Exception ex)
          {
            log.Error(m => m("Unexpected error in sync loop."), ex);
            if (!IsStopRequested)
            {
              // The continuation swallows the delay's cancellation, so a stop during this back-off
              // does not throw out of the catch; the while check then ends the loop.
              await Task.Delay(TimeSpan.FromSeconds(10), cts.Token)
                .ContinueWith(_ => { }, TaskScheduler.Default)
                .ConfigureAwait(false);
            }
          }
        }
      }
      finally
      {
        serverApi?.Dispose();
      }

      log.Info(m => m("Sync loop ended."));
    }


    private async Task UpdateStatusAsync(IMediaServerApi serverApi, CoreDbContext db, MediaServer mediaServer)
    {
      var serverStatus = await serverApi.GetStatusAsync(cts.Token).ConfigureAwait(false);
      // Saves only when the status differs, so a steady status costs no database write.
      if (mediaServer.Status != serverStatus)
      {
        mediaServer.Status = serverStatus;
        db.SaveChanges();
      }
    }

    /// <summary>
    /// When the server is not online, every feed that is not already ServerOffline is marked ServerOffline.
    /// Feeds already in that state are skipped, so nothing is saved when there is nothing to
    /// change.
    /// </summary>
    private async Task ResetLiveFeedStatuses(IMediaServerApi serverApi, CoreDbContext db)
    {
      var liveFeeds = await db.LiveFeeds
        .Where(x => x.MediaServerId == mediaServerId && x.Status.PathStatus != PathStatus.ServerOffline)
        .Include(x => x.Status)
        .ToListAsync(cts.Token)
        .ConfigureAwait(false);

      if (liveFeeds.Count > 0)
      {
        foreach (var liveFeed in liveFeeds)
        {
          liveFeed.Status!.PathStatus = PathStatus.ServerOffline;
        }

        db.SaveChanges();
      }
    }

    private async Task SyncLiveFeedStatusesAsync(IMediaServerApi serverApi, CoreDbContext db)
    {
      var serverPaths = await serverApi.GetRegisteredPaths(cts.Token).ConfigureAwait(false);

      var liveFeedsQuery = db.LiveFeeds
        .Where(x => x.MediaServerId == this.mediaServerId)
        .Include(x => x.Status);

      var liveFeeds = await liveFeedsQuery
        .ToListAsync(cts.Token)
        .ConfigureAwait(false);

      // Every feed for this server is updated, including disabled ones. A feed whose path is not
      // registered on the server is marked Missing.
      foreach (var liveFeed in liveFeeds)
      {
        if (serverPaths.Contains(liveFeed.PathName))
        {
          // One status request per registered feed, so a server with many feeds gets that many
          // requests on each pass.
          var pathStatus = await serverApi.GetLiveFeedStatus(liveFeed, cts.Token).ConfigureAwait(false);

          liveFeed.Status!.PathStatus = pathStatus;
          log.Trace(m => m("'{0}' live feed path status is '{1}'.", liveFeed.Name, pathStatus));
        }
        else
        {
          liveFeed.Status!.PathStatus = PathStatus.Missing;
        }
      }

      db.SaveChanges();
    }

    private async Task SyncLiveFeedPathsAsync(IMediaServerApi serverApi, CoreDbContext db)
    {
      // Read again instead of reusing the list from the status pass, so it reflects the server as
      // it is now.
      var serverPaths = await serverApi.GetRegisteredPaths(cts.Token).ConfigureAwait(false);

      // Path names of enabled feeds; any server path outside this set, including a disabled feed's
      // path, is unregistered below.
      var liveFeedNames = db.LiveFeeds
              .Where(x => x.MediaServerId == mediaServerId && x.Status!.IsEnabled == true)
              .Select(lf => lf.PathName)
              .ToHashSet();

      // Enabled feeds whose path the server does not list. For example, with server paths {a, b}
      // and enabled feeds {a, c}, c is registered here and b is unregistered below.
      var liveFeedsUnregisterd = db.LiveFeeds
        .Where(x => x.MediaServerId == mediaServerId && x.Status!.IsEnabled == true)
        .Where(lf => !serverPaths.Contains(lf.PathName))
        .Include(x => x.Status)
        .ToList();

      foreach (var liveFeed in liveFeedsUnregisterd)
      {
        var result = await serverApi.RegisterLiveFeed(liveFeed, cts.Token).ConfigureAwait(false);
      }

      db.SaveChanges();

      var removedLiveFeeds = serverPaths.Where(p => !liveFeedNames.Contains(p)).ToList();

      foreach (var p in removedLiveFeeds)
      {
        await serverApi.UnregisterLiveFeed(p, cts.Token).ConfigureAwait(false);
      }
    }
  }
}
