/*
 * Keeps one running MediaServerManagerService per media server in the database. The constructor
 * starts one for each existing server. The SavedChanges handler then starts a new manager for each
 * new server, and for each server changed in a property other than Status, disposing any manager
 * it replaces. It also disposes the manager of each deleted server.
 */
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Sylenix.Observable;
using Sylenix.Observable.EventArguments;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using System.Collections.Concurrent;
using Task = System.Threading.Tasks.Task;

namespace QualaNor.Modules.Video.Services
{
  public class MediaServerMonitor : IDisposable
  {
    private readonly ThreadSafeDictionary<Guid, MediaServerManagerService> mediaServerManagers = new ThreadSafeDictionary<Guid, MediaServerManagerService>();
    private readonly ILogger<MediaServerMonitor> logger;

    public MediaServerMonitor(
      ILogger<MediaServerMonitor> logger
      )
    {
      this.logger = logger;
      // Subscribing before the initial scan means a server saved during the scan is still picked
      // up; if both the scan and the event see it, AddOrUpdate replaces its manager.
      ObservableDbTracker.SavedChanges += ObservableDbTracker_SavedChanges;

      using (var db = new CoreDbContext(AuthContext.FullSystemAccess))
      {
        foreach (var mediaServerId in db.MediaServers.Select(m => m.ID))
        {
          AddOrUpdateManager(mediaServerId);
        }
      }
    }

    /// <summary>
    /// Detaches from the change event, so no later save adds, replaces or removes managers.
    /// </summary>
    public void Dispose() => ObservableDbTracker.SavedChanges -= ObservableDbTracker_SavedChanges;

    private void ObservableDbTracker_SavedChanges(object? sender, SavedChangesEventArgs? e)
    {
      if (e == null) { return; }

      var modifiedItems = e.ModifiedItems
        .Where(m => m.Entity is MediaServer)
        .Where(m => m.ModifiedProperties.Any(p => p.PropertyName != "Status"))
        .Select(m => m.Entity)
        .OfType<MediaServer>();

      var affectedItems = modifiedItems.Concat(e.NewItems.OfType<MediaServer>()).ToList();

      foreach (var item in affectedItems)
      {
        AddOrUpdateManager(item.ID);
      }

      var removeItems = e.OldItems.OfType<MediaServer>().ToList();
      foreach (var item in removeItems)
      {
        RemoveManager(item.ID);
      }
    }

    private void RemoveManager(Guid mediaServerId)
    {
      // For an id that is not present, manager stays null and the next line does nothing.
      mediaServerManagers.Remove(mediaServerId, out var manager);
      manager?.Dispose();
    }

    private void AddOrUpdateManager(Guid mediaServerId)
    {
      mediaServerManagers.AddOrUpdate(mediaServerId, addValueFactory: id =>
      {
        var manager = new MediaServerManagerService(id);
        manager.Start();

        return manager;
      },
      updateValueFactory: (id, oldManager) =>
      {
        // Replacing the manager instead of keeping it lets the new one build its server API from
        // the current record, since a manager creates its API only once.
        oldManager?.Dispose();

        var manager = new MediaServerManagerService(id);
        manager.Start();

        return manager;
      });
    }
  }
}
