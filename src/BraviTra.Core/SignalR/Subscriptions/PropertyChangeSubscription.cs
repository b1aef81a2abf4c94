/*
 * Sets a single-valued property on each subscribed entity from the first item of a remote
 * collection whenever that collection changes. Each entity and property pair gets one handler,
 * attached to Client on the first AddReference for that pair; a repeated add keeps the first
 * handler.
 */
using Sylenix.Collections.Specialized;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core.SignalR.Subscriptions.Abstract;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;

namespace BraviTra.Core.SignalR.Subscriptions
{
    public class PropertyChangeSubscription<TProperty>
        : RemoteObservableSubscription
    {
        static ILogger log => LogHelper.GetLogger<PropertyChangeSubscription<TProperty>>();

        public PropertyChangeSubscription(IRemoteObservableCollection clientObservable)
            : base(clientObservable)
        {
        }

        public override void AddReference<TEntity>(TEntity entity, PropertyInfo property)
        {
            NotifyCollectionChangedEventHandler collectionChanged = (sender, e) =>
            {
                // Uses the sender's first item, or default(TProperty) when it is empty, for
                // example null for a reference type.
                var value = ((IRemoteObservableCollection)sender).Cast<TProperty>().FirstOrDefault();
                property.SetValue(entity, value);
            };

            if (subscriptionReferences.TryAdd(entity, property, collectionChanged))
                Client.AttachCollectionChanged(collectionChanged, true);

            ++ReferenceCount;
            log.Debug(m => m("Added reference to {0}.{1} subscription to '{2}'. (referenceCount: {3})", entity?.GetType().Name, property.Name, Client, ReferenceCount));
        }

        public override void RemoveReference<TEntity>(TEntity entity, PropertyInfo property)
        {
            --ReferenceCount;
            log.Debug(m => m("Removed reference to {0}.{1} subscription to '{2}'. (referenceCount: {3})", entity?.GetType().Name, property.Name, Client, ReferenceCount));

            // The pair's handler is detached on the first removal, however many adds preceded it,
            // while ReferenceCount still drops on every call.
            if (subscriptionReferences.TryRemove(entity, property, out var collectionChanged))
                Client.DetachCollectionChanged(collectionChanged, true);
        }
    }
}
