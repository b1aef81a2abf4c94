/*
 * Base for subscriptions that copy changes from one remote observable collection into properties
 * of local entities. The derived classes shown attach a handler to Client when an entity is
 * referenced, keep that handler in the shared dictionary, detach it when the reference is removed,
 * and keep ReferenceCount up to date.
 */
using Sylenix.Collections.Specialized;
using Sylenix.CS.Universal.Concurrency;
using System;
using System.Collections.Specialized;
using System.Reflection;

namespace BraviTra.Core.SignalR.Subscriptions.Abstract
{
    public abstract class RemoteObservableSubscription
    {
        /// <summary>
        /// Keyed by entity and property, it holds the exact delegate attached to Client, so
        /// RemoveReference can detach the same instance.
        /// </summary>
        protected readonly ThreadSafeDictionary2<object, PropertyInfo, NotifyCollectionChangedEventHandler> subscriptionReferences;

        public abstract void AddReference<TEntity>(TEntity entity, PropertyInfo property);

        public abstract void RemoveReference<TEntity>(TEntity entity, PropertyInfo property);

        protected RemoteObservableSubscription(IRemoteObservableCollection clientObservable)
        {
            subscriptionReferences = new ThreadSafeDictionary2<object, PropertyInfo, NotifyCollectionChangedEventHandler>();

            Client = clientObservable ?? throw new ArgumentNullException(nameof(clientObservable), $"A {nameof(RemoteObservableSubscription)} cannot be constructed with a null {nameof(clientObservable)} parameter.");
        }

        public IRemoteObservableCollection Client
        {
            get;
        }

        public int ReferenceCount
        {
            get; protected set;
        }
    }
}
