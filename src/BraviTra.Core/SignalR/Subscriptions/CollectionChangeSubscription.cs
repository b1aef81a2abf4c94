/*
 * Mirrors adds and removes on a remote collection into a collection property of each subscribed
 * entity. An entity may be referenced several times. A per-entity count makes sure the handler is
 * attached to Client only on the first reference and detached when that count returns to zero.
 * ReferenceCount tallies references across all entities.
 */
using Sylenix.Collections.Specialized;
using Sylenix.CS.Models;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core.SignalR.Subscriptions.Abstract;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;

namespace BraviTra.Core.SignalR.Subscriptions
{
    public class CollectionChangeSubscription<TItem>
        : RemoteObservableSubscription
    {
        static ILogger log => LogHelper.GetLogger<CollectionChangeSubscription<TItem>>();

        /// <summary>
        /// Counts AddReference calls per entity, so repeated references to one entity share a
        /// single attached handler.
        /// </summary>
        readonly ThreadSafeDictionary<object, int> entityReferenceCounts = new ThreadSafeDictionary<object, int>();

        public CollectionChangeSubscription(IRemoteObservableCollection collection)
            : base(collection)
        {
        }

        public override void AddReference<TEntity>(TEntity entity, PropertyInfo property)
        {
            // The property is read when the event fires rather than captured here, so a collection
            // swapped onto the entity later is still updated. For a replace, both lists are set,
            // and old items are removed before new ones are added.
            NotifyCollectionChangedEventHandler collectionChanged = (sender, e) =>
            {
                var collection = property.GetValue(entity) as ICollection<TItem>;
                var guiCollection = collection as GuiObservableCollection<TItem>;

                if (e.OldItems != null)
                {
                    // A GuiObservableCollection takes the whole batch in one range call; any other
                    // ICollection is changed item by item.
                    if (guiCollection != null)
                        guiCollection.RemoveRange(e.OldItems.Cast<TItem>());
                    else
                        foreach (var oldItem in e.OldItems)
                            collection.Remove((TItem)oldItem);
                }

                if (e.NewItems != null)
                {
                    if (guiCollection != null)
                        guiCollection.AddRange(e.NewItems.Cast<TItem>());
                    else
                        foreach (var newItem in e.NewItems)
                            collection.Add((TItem)newItem);
                }
            };

            // Only when the count comes back as 1, the first reference for this entity, is the
            // handler stored and attached. A third call for the same entity yields 3, so the
            // handler built above goes unused.
            if (entityReferenceCounts.AddOrUpdate(entity, k => 1, (i, j) => j + 1) == 1)
            {
                if (subscriptionReferences.TryAdd(entity, property, collectionChanged))
                {
                    log.Debug(m => m("Attaching to client collection changed for '{0}'. (client: {1})", entity, Client));
                    Client.AttachCollectionChanged(collectionChanged, true);
                }
            }

            // Incremented on every call, unlike the per-entity count, so it counts references
            // across all entities.
            ++ReferenceCount;
            log.Debug(m => m("Added reference to {0}.{1} subscription to '{2}'. (referenceCount: {3})", entity?.GetType().Name, property.Name, Client, ReferenceCount));
        }

        public override void RemoveReference<TEntity>(TEntity entity, PropertyInfo property)
        {
            --ReferenceCount;
            log.Debug(m => m("Removed reference to {0}.{1} subscription to '{2}'. (referenceCount: {3})", entity?.GetType().Name, property.Name, Client, ReferenceCount));

            // Lowers the entity's count by one; at 0 the handler is detached and the entry
            // dropped, so a later AddReference starts again at 1. An entity with no entry is added
            // at 0 and takes the same path.
            if (entityReferenceCounts.AddOrUpdate(entity, k => 0, (i, j) => j - 1) == 0)
            {
                if (subscriptionReferences.TryRemove(entity, property, out var collectionChanged))
                {
                    log.Debug(m => m("Detaching from client collection changed for '{0}'. (client: {1})", entity, Client));
                    Client.DetachCollectionChanged(collectionChanged, true);
                }

                entityReferenceCounts.Remove(entity);
            }
        }
    }
}
