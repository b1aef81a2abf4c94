/*
 * Keeps a local GUI collection in step with a server-side collection whose changes arrive over
 * SignalR. It starts from the items in the subscription response. Update then applies a change set
 * in three passes: it removes entities whose ID appears among the old items, appends deserialized
 * new items, and copies changed property values onto local items with a matching ID. Unsubscribe
 * tells the CollectionChangedClient to drop this collection and then asks the hub to end the
 * subscription.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Sylenix.CS.Models;
using Sylenix.Linq;
using Sylenix.Logging;
using Sylenix.Observable.EventArguments;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;


namespace BraviTra.Core.SignalR;

public class RemoteObservableCollection<T> : GuiObservableCollection<T>, IRemoteObservableCollection
{
    private readonly CollectionChangedClient signalrClient;
    static ILogger log => LogHelper.GetLogger<RemoteObservableCollection<T>>();
    /// <summary>
    /// Seeds the base collection with the items already returned in the subscription response, so
    /// request and its Response must not be null here.
    /// </summary>
    public RemoteObservableCollection(CollectionChangedClient collectionChangedClient, ObservableRequest<T> request) : base(request.Response.Items)
    {
        signalrClient = collectionChangedClient;
        Request = request;
    }

    public ObservableRequest<T> Request { get; }

    /// <summary>
    /// Null when there is no request or response; this ID names the subscription when unsubscribing
    /// on the hub.
    /// </summary>
    public Guid? SubscriptionId => Request?.Response?.ID;

    public override string ToString()
    {
        string output = $"{Request?.Uri} {Request?.Content} SubscriptionID = {Request?.Response?.ID}";
        return output;
    }

    public async Task Unsubscribe()
    {
        log.Debug(m => m("Unsubscribing from changes to {0}... {1}", Request?.Uri, Request?.Content));
        // The client forgets this collection before the hub call, so it is dropped locally even if
        // the Invoke below throws.
        signalrClient.OnCollectionUnsubscribed(this);
        // The hub method takes an array of ID strings, so this one subscription is wrapped in a
        // one-element array.
        await signalrClient.Invoke("UnsubscribeMany", new object[] { new string[] { SubscriptionId.ToString() } });
        log.Debug(m => m("Unsubscribed from changes to {0}. {1}", Request?.Uri, Request?.Content));
    }

    /// <summary>
    /// Returns at once without a task to await; any failure of Unsubscribe is logged on the worker
    /// thread and never reaches the caller.
    /// </summary>
    public void TryUnsubscribeAsync()
    {
        Task.Run(async () =>
        {
            try
            {
                await Unsubscribe().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                log.Error(m => m("An error occurred when unsibscribing the collection. (subscriptionId: {0})", SubscriptionId), ex);
            }
        });
    }

    /// <summary>
    /// Items are matched through the property named ID on T, read by reflection and cast to Guid,
    /// so removals and updates need that property to hold a Guid.
    /// </summary>
    public void Update(SavedChangesEventArgs args)
    {
        if (args == null)
        {
            throw new ArgumentNullException(nameof(args));
        }

        var idProperty = typeof(T).GetRuntimeProperty("ID");

        if ((args.OldItems?.Count ?? 0) != 0)
        {
            // Old items come as JObjects, and only their ID field is read; entries that are not
            // JObjects are skipped.
            var idsToRemove = args.OldItems?.OfType<JObject>().Select(jObj => (Guid)jObj[idProperty.Name]);
            // Materialized into a list so the query over this collection finishes before
            // RemoveRange changes it.
            var oldItems = this.Where(m => idsToRemove.Contains((Guid)idProperty.GetValue(m))).ToList();

            RemoveRange(oldItems);

            log.Debug(m => m("Removed {0} items from '{1}' remote observable collection ({2}):{3}",
                oldItems.Count,
                Request?.Uri,
                Request?.Content,
                oldItems.Select((item, index) => Environment.NewLine + $"[{index}] {item?.ToString() ?? "null"}").StringJoin("")));
        }

        if ((args.NewItems?.Count ?? 0) != 0)
        {

            // New items are deserialized in full to T; entries that are not JObjects are dropped.
            var newItems = args.NewItems?.OfType<JObject>().Select(m => m.ToObject<T>()).ToList();
            AddRange(newItems);

            log.Debug(m => m("Added {0} items to '{1}' remote observable collection ({2}):{3}",
                newItems.Count,
                Request?.Uri,
                Request?.Content,
                newItems.Select((item, index) => Environment.NewLine + $"[{index}] {item?.ToString() ?? "null"}").StringJoin("")));
        }

        if ((args.ModifiedItems?.Count ?? 0) != 0)
        {
            foreach (var change in args.ModifiedItems)
            {
                // The changed entity is deserialized only to read its ID and the new values of its
                // modified properties.
                var updateAction = ((JObject)change.Entity).ToObject<T>();
                var entityId = (Guid)idProperty.GetValue(updateAction);

                // Each local item with that ID is updated, so duplicate items all get the same
                // values.
                foreach (var item in this.Where(m => entityId.Equals(idProperty.GetValue(m))))
                {
                    // Only names in ModifiedProperties that exist as properties on T are copied.
                    // Example: modified Name and Foo, where T has only Name, sets just Name.
                    var newValues = change.ModifiedProperties
                    .Select(m => typeof(T).GetRuntimeProperty(m.PropertyName))
                    .Where(m => m != null)
                    .ToDictionary(m => m, m => m.GetValue(updateAction));

                    foreach (var nv in newValues)
                    {
                        nv.Key.SetValue(item, nv.Value);
                    }

                    log.Debug(m => m("Updated {0} in the '{1}' remote observable collection with the following values: [ {2} ] {3}",
                    item,
                    Request?.Uri,
                    newValues.Select(n => $"{n.Key.Name}: {n.Value}").StringJoin(", "),
                    Request?.Content));
                }
            }
        }
    }
}
