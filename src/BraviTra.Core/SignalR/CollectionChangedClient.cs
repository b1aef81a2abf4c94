/*
 * Keeps a set of remote observable collections and routes the hub's CollectionModified pushes to
 * them. Each public CreateCollection overload builds a request body that carries the connection
 * ID. The private overload then ensures the connection, POSTs that body to a URI relative to the
 * server, wraps the reply in a RemoteObservableCollection that refers back to this client, and
 * adds it to the set. When a CollectionModified message arrives, its subscription ID is compared
 * with each collection's SubscriptionId, and every match is updated with the change arguments.
 * OnCollectionUnsubscribed takes a collection out of the set, after which its pushes are no longer
 * delivered.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.CS.Universal.Models;
using Sylenix.Observable.EventArguments;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using LogHelper = Sylenix.Logging.LogHelper;

namespace BraviTra.Core.SignalR;

using RemoteObservableCollectionCollection = ThreadSafeHashSet<IRemoteObservableCollection>;

public class CollectionChangedClient : SignalRClient {
    /// <summary>
    /// Collections that receive CollectionModified pushes; an entry is added only after its
    /// subscription POST has returned.
    /// </summary>
    private readonly RemoteObservableCollectionCollection collections;
    private readonly HttpClient httpClient;

    private static ILogger log => LogHelper.GetLogger<CollectionChangedClient>();

    public CollectionChangedClient(Uri serverUri, string authState, HttpClient client,
        string allowCertificateWithThumbprint) :
        base(serverUri, "CollectionChangedHub",
            authState, allowCertificateWithThumbprint) {
        this.httpClient = client;
        this.collections = new RemoteObservableCollectionCollection();

        // The whole handler body is wrapped in try/catch, so an error in matching or in a
        // collection's Update is logged with the subscription ID rather than thrown from the
        // handler.
        this.handlers.Add(this.connection.On<Guid, SavedChangesEventArgs>("CollectionModified", (subscriptionId, args) => {
            try {
                log.Debug(m =>
                    m("A CollectionModified event has been received for subscription with ID '{0}'.",
                        subscriptionId));

                // Filters a ToList copy of the set, so the lazy Where, enumerated by both Any and
                // foreach, runs over that copy rather than the live set; null entries and
                // collections without a SubscriptionId never match.
                var matchingCollections = this.collections.ToList().Where(m => {
                    if (m == null)
                        return false;

                    return m.SubscriptionId.HasValue && m.SubscriptionId.Value == subscriptionId;
                });

                // Several collections may share one subscription ID, and each of them is updated;
                // with no match, as for a push that arrives before CreateCollection has added its
                // collection, only a warning is logged.
                if (matchingCollections.Any())
                    foreach (var collection in matchingCollections)
                        collection.Update(args);
                else
                    log.Warn(m => m(
                        "Unable to find a matching subscription for the CollectionModified event that has been received with subscription ID '{0}'.",
                        subscriptionId));

                // Diagnostic only: logs the whole set when any entry is null or lacks a
                // SubscriptionId, since such entries can never match a push.
                if (this.collections.Any(m => m == null || !m.SubscriptionId.HasValue))
                    log.Warn(m =>
                        m("A null record was detected in the collections list. {0}", string.Join(", ",
                            this.collections)));
            }
            catch (Exception ex) {
                log.Error(m =>
                    m("An error occurred when processing a CollectionModified event for subscription with ID '{0}'.",
                        subscriptionId), ex);
            }
        }));
    }

    public void OnCollectionUnsubscribed(IRemoteObservableCollection collection) {
        log.Debug(m => m("Removed collection: {0}", collection));

        this.collections.Remove(collection);
    }

    public Task<RemoteObservableCollection<T>> CreateCollection<T>(string relativeUri) {
        // The body is built in a factory, so ConnectionId is read only when the private overload
        // calls it, after EnsureConnection has succeeded.
        return CreateCollection<T>(relativeUri, () => new {
            ConnectionId
        });
    }

    public Task<RemoteObservableCollection<T>> CreateCollection<T>(string relativeUri, Guid entityId) {
        return CreateCollection<T>(relativeUri, () => new {
            ConnectionId,
            EntityId = entityId
        });
    }

    public Task<RemoteObservableCollection<T>> CreateCollection<T>(string relativeUri,
        Dictionary<string, object> filter) {
        return CreateCollection<T>(relativeUri, () => {
            // Writes the connection ID into the caller's own dictionary, replacing any existing
            // ConnectionId entry, and sends that same dictionary as the body.
            filter["ConnectionId"] = this.ConnectionId;
            return filter;
        });
    }

    private async Task<RemoteObservableCollection<T>> CreateCollection<T>(string relativeUri,
        Func<object> requestModelFactory) {
        log.Debug(
            m => m("Creating a remote observable collection of {0} entities from '{1}'...", typeof(T).Name,
                relativeUri));

        // Throws before anything is posted or added when no connection can be established.
        if (!await this.EnsureConnection().ConfigureAwait(false))
            throw new Exception("A connection to the SignalR server couldn't be established.");

        var collectionSourceUri = new Uri(this.serverUri, relativeUri);
        var requestModel = requestModelFactory();

        log.Debug(m => m("Subscribing to changes to {0}... {1}", collectionSourceUri, requestModel));

        // The POST reply, after GetResult, is stored next to the URI and body it answers; if the
        // POST throws, no collection is created or added.
        var request = new ObservableRequest<T> {
            Uri = collectionSourceUri,
            Content = requestModel,
            Response = await this.httpClient
                .PostJson<ApiResponse<ObservableResponse<T>>>(collectionSourceUri, requestModel,
                    this.cts.Token).GetResult().ConfigureAwait(false)
        };

        var remoteCollection = new RemoteObservableCollection<T>(this, request);

        log.Debug(m => m("Subscribed to changes to {0}. {1}", collectionSourceUri, requestModel));
        log.Debug(m => m("Added collection: {0}", remoteCollection));

        // Added only at this point, so pushes for this subscription that arrive earlier take the
        // unmatched-warning branch.
        this.collections.Add(remoteCollection);

        log.Debug(
            m => m("Finished creating a remote observable collection of {0} entities from '{1}'.", typeof(T).Name,
                relativeUri));

        return remoteCollection;
    }
}
