/*
 * Pushes saved changes to telemetry events to SignalR clients that have subscribed to a sensor.
 * The constructor hooks the static EfObservableDbTracker.SavedChanges event and Dispose unhooks
 * it. A connection must be registered with Connect before it can Subscribe. Each subscription is
 * stored in two indexes, one by sensor and one by connection, and the single lock keeps them
 * consistent through subscribe and the three removal paths. On every save, Publish groups open
 * telemetry events by sensor, takes a snapshot of each sensor's subscribers under the lock, and
 * sends "CollectionModified" outside the lock, carrying the subscription ID and that sensor's
 * changes.
 */
using Sylenix.Observable.EntityFramework;
using Sylenix.Observable.EventArguments;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Logging;
using QualaNor.Core.DbModels;
using QualaNor.Core.SignalR.Hubs;

namespace QualaNor.Core.SignalR;

public sealed class SensorEventSubscriptions : IDisposable
{
    private readonly IHubContext<SensorEventsHub> hub;
    private readonly ILogger<SensorEventSubscriptions> log;
    private readonly object sync = new();
    /// <summary>
    /// Invariant: every subscription appears in both indexes, keyed by its own ID.
    /// </summary>
    private readonly Dictionary<Guid, Dictionary<Guid, Subscription>> bySensor = new();
    private readonly Dictionary<string, Dictionary<Guid, Subscription>> byConnection = new();

    public SensorEventSubscriptions(IHubContext<SensorEventsHub> hub, ILogger<SensorEventSubscriptions> log)
    {
        this.hub = hub;
        this.log = log;
        EfObservableDbTracker.SavedChanges += this.SavedChanges;
    }

    public void Connect(string connectionId)
    {
        lock (this.sync)
        {
            // TryAdd leaves existing subscriptions intact if Connect is called twice.
            this.byConnection.TryAdd(connectionId, new Dictionary<Guid, Subscription>());
        }
    }

    public Task<Guid> Subscribe(string connectionId, Guid sensorId, CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();
        var subscription = new Subscription(Guid.NewGuid(), sensorId, connectionId);

        lock (this.sync)
        {
            // Subscribing without Connect, or after Disconnect, throws.
            if (!this.byConnection.TryGetValue(connectionId, out var connectionSubscriptions))
                throw new InvalidOperationException("Sensor event connection is no longer active.");

            if (!this.bySensor.TryGetValue(sensorId, out var sensorSubscriptions))
                this.bySensor.Add(sensorId, sensorSubscriptions = new Dictionary<Guid, Subscription>());

            sensorSubscriptions.Add(subscription.Id, subscription);
            connectionSubscriptions.Add(subscription.Id, subscription);
        }

        return Task.FromResult(subscription.Id);
    }

    public Task Unsubscribe(string connectionId, Guid id)
    {
        // Removes only IDs that belong to this connection; unknown IDs are ignored.
        lock (this.sync)
            if (this.byConnection.TryGetValue(connectionId, out var subscriptions) && subscriptions.Remove(id, out var subscription))
                this.RemoveSensorSubscription(subscription);
        return Task.CompletedTask;
    }

    public Task Disconnect(string connectionId)
    {
        // Deletes the connection entry itself, so later Subscribe calls on this connection throw.
        lock (this.sync)
            if (this.byConnection.Remove(connectionId, out var subscriptions))
                foreach (var subscription in subscriptions.Values)
                    this.RemoveSensorSubscription(subscription);
        return Task.CompletedTask;
    }

    public Task UnsubscribeAll(string connectionId)
    {
        lock (this.sync)
        {
            if (this.byConnection.TryGetValue(connectionId, out var subscriptions))
            {
                foreach (var subscription in subscriptions.Values)
                    this.RemoveSensorSubscription(subscription);
                // The connection entry is kept, emptied, so this connection can subscribe again.
                subscriptions.Clear();
            }
        }

        return Task.CompletedTask;
    }

    private void RemoveSensorSubscription(Subscription subscription)
    {
        // The indexer throws if the sensor is absent. It relies on the invariant that every
        // subscription in the connection index is also in the sensor index.
        var subscriptions = this.bySensor[subscription.SensorId];
        subscriptions.Remove(subscription.Id);
        // Empty sensor buckets are dropped, so Publish finds no entry and skips that sensor.
        if (subscriptions.Count == 0)
            this.bySensor.Remove(subscription.SensorId);
    }

    /// <summary>
    /// An exception escaping an async void handler cannot be observed by whoever raised the event,
    /// so delivery failures are logged here instead.
    /// </summary>
    private async void SavedChanges(object? sender, SavedChangesEventArgs changes)
    {
        try
        {
            await this.Publish(changes).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            this.log.LogError(ex, "Unable to deliver active sensor event changes.");
        }
    }

    internal async Task Publish(SavedChangesEventArgs changes)
    {
        var deltas = new Dictionary<Guid, (List<object> NewItems, List<object> OldItems, List<DbEntityModifiedEventArgs> ModifiedItems)>();

        foreach (var created in changes.NewItems.OfType<TelemetryEvent>())
            AddTelemetryEvent(created);

        foreach (var deleted in changes.OldItems.OfType<TelemetryEvent>())
            AddTelemetryEvent(deleted, removed: true);

        foreach (var modification in changes.ModifiedItems)
        {
            if (modification.Entity is not TelemetryEvent current || modification.OriginalEntity is not TelemetryEvent original)
                continue;
            // An event that stays open on the same sensor is sent as a modification. Otherwise it
            // is sent as a removal plus an addition. Moved from sensor A to B while open: the
            // original is removed from A and the current is added to B. Closed on the same sensor:
            // removed, with the closed current as payload; the addition is skipped because the
            // current is not open. Reopened: the removal is skipped because the original was
            // closed, and the event is added.
            if (current.IsOpen && original.IsOpen && current.SensorId == original.SensorId)
                AddTelemetryEvent(current, modification: modification);
            else
            {
                AddTelemetryEvent(original, true, payload: original.SensorId == current.SensorId ? current : original);
                AddTelemetryEvent(current);
            }
        }

        var deliveries = new List<Task>();
        foreach (var (sensorId, delta) in deltas)
        {
            Subscription[] activeSubscriptions;
            // Subscribers are copied under the lock so the sends run without holding it.
            lock (this.sync)
                activeSubscriptions = this.bySensor.TryGetValue(sensorId, out var subscriptions) ? subscriptions.Values.ToArray() : Array.Empty<Subscription>();
            if (activeSubscriptions.Length == 0) continue;

            var eventArgs = new SavedChangesEventArgs
            {
                NewItems = delta.NewItems,
                OldItems = delta.OldItems,
                ModifiedItems = delta.ModifiedItems
            };

            foreach (var subscription in activeSubscriptions)
                deliveries.Add(this.hub.Clients.Client(subscription.ConnectionId).SendAsync("CollectionModified", subscription.Id, eventArgs));
        }

        // Waits for every delivery. A failure surfaces to the SavedChanges catch.
        await Task.WhenAll(deliveries).ConfigureAwait(false);

        void AddTelemetryEvent(TelemetryEvent evt,
            bool removed = false,
            DbEntityModifiedEventArgs? modification = null,
            TelemetryEvent? payload = null)
        {
            // Filters on evt, not on payload, so a closing event is still reported as a removal of
            // its open original.
            if (!evt.SensorId.HasValue || !evt.IsOpen) return;

            var sensorId = evt.SensorId.Value;
            if (!deltas.TryGetValue(sensorId, out var delta))
                deltas.Add(sensorId, delta = (new List<object>(), new List<object>(), new List<DbEntityModifiedEventArgs>()));

            // Precedence is modification, then removal, then addition.
            if (modification is not null)
            {
                delta.ModifiedItems.Add(modification);
                return;
            }
            if (removed)
            {
                delta.OldItems.Add(payload ?? evt);
                return;
            }

            delta.NewItems.Add(evt);
        }
    }

    public void Dispose()
    {
        // Unhooking is required because the static event would otherwise keep this instance
        // referenced and receiving saves.
        EfObservableDbTracker.SavedChanges -= this.SavedChanges;
    }

    private sealed record Subscription(Guid Id, Guid SensorId, string ConnectionId);
}
