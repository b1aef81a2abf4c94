/*
 * Keeps shared, reference-counted subscriptions to entity sets and to parent-child collections,
 * keyed by strings built from type, filter text or parent ID. Resolve either creates a
 * subscription or raises the count of the one already cached under the same key. Unsubscribe
 * lowers the count and disposes the subscription once the count drops to zero. Saves fan out to
 * every live subscription through the SavedChanges event. Each subscription then raises
 * CollectionModified, through the InvokeCollectionModified hook, with its own filtered view.
 * Unsubscribe searches the entity-set cache first and only tries the relationship cache when no
 * entry there has the ID.
 */
using Sylenix.CS.Universal.Extensions;
using Sylenix.Linq.Expressions;
using Sylenix.Logging;
using Sylenix.Observable.EventArguments;
using Sylenix.Observable.Interfaces;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using Sylenix.CS.Universal.Concurrency;
using System.Linq.Expressions;
using System.Reflection;

namespace Sylenix.Observable
{
    public class ObservableDbTracker
    {
        /// <summary>
        /// Callers that resolve the same entity type with the same predicate text share one
        /// instance and one SubscriptionID.
        /// </summary>
        private static readonly ThreadSafeDictionary<string, IServerObservable> observableCache = new ThreadSafeDictionary<string, IServerObservable>();

        /// <summary>
        /// Fetched from LogHelper on each access rather than stored in a field.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<ObservableDbTracker>();

        public static int ObservableCount => observableCache.Count;

        /// <summary>
        /// Adds up the usage counts in the entity-set cache only; relationship subscriptions are
        /// kept elsewhere and are not included.
        /// </summary>
        public static int SubscriberCount => observableCache.Sum(m => m.Value.UsageCount);

        public static event SavedChangesEventHandler CollectionModified;
        public static event SavedChangesEventHandler SavedChanges;

        /// <summary>
        /// Replaceable hooks. By default each one just raises its matching static event, but a host
        /// can assign another delegate to reroute notifications. Subscriptions report through
        /// InvokeCollectionModified rather than through the event itself.
        /// </summary>
        public static SavedChangesEventHandler InvokeCollectionModified { get; set; } = (sender, args) => CollectionModified?.Invoke(sender, args);

        public static SavedChangesEventHandler InvokeSavedChanges { get; set; } = (sender, args) => SavedChanges?.Invoke(sender, args);

        /// <summary>
        /// By default this is true only while some handler is attached to SavedChanges, for example
        /// any subscription that has not been disposed.
        /// </summary>
        public static Func<bool> CanInvokeChanges { get; set; } = () => SavedChanges != null;


        public static ObservableDbSet<TDbContext, TEntity> Resolve<TDbContext, TEntity>(TDbContext context, Expression<Func<TDbContext, IQueryable<TEntity>>> expression, Expression<Func<TEntity, bool>> predicate = null)
            where TDbContext : IObservableDbContext
            where TEntity : class
        {
            // Delegates to the PropertyInfo overload, using the property named by the lambda.
            var property = expression.GetPropertyInfo();
            return Resolve<TDbContext, TEntity>(context, property, predicate);
        }

        public static ObservableDbSet<TDbContext, TEntity> Resolve<TDbContext, TEntity>(TDbContext context, PropertyInfo property, Expression<Func<TEntity, bool>> predicate = null)
            where TDbContext : IObservableDbContext
            where TEntity : class
        {
            // Without a predicate the key is just the entity type's full name. With one, " where "
            // and the predicate's ToLambdaString text are appended, so predicates yielding the
            // same text share a subscription.
            var key = predicate == null
                ? typeof(TEntity).FullName
                : $"{typeof(TEntity).FullName} where {predicate.ToLambdaString()}";

            // On a new key the add factory builds a subscription whose Description is the key. On
            // an existing key the update factory increments that instance's UsageCount and returns
            // it unchanged.
            var result = observableCache.AddOrUpdate(key,
                k =>
                {
                    var observable = new ObservableDbSet<TDbContext, TEntity>(property, k, predicate);
                    log.Debug(m => m("Creating new subscription {0} for property {1}'.", observable, property.Name));
                    return observable;
                },
                (k, observable) =>
                {
                    observable.UsageCount++;
                    log.Debug(m => m("Increasing usage count for subscription {0} to {1}'.", observable, observable.UsageCount));
                    return observable;
                });

            // The cast expects the cached entry to have been built with the same TDbContext. A key
            // reached first with a different context type makes the cast throw
            // InvalidCastException.
            return (ObservableDbSet<TDbContext, TEntity>)result;
        }

        public static bool Unsubscribe(Guid subscriptionID)
        {
            // Scans the whole cache for the entry holding this ID; the result is null when none
            // does.
            var key = observableCache.Where(m => m.Value.SubscriptionID == subscriptionID)
                .Select(m => m.Key)
                .FirstOrDefault();

            // When the entity-set cache has no such ID, the relationship registry is asked
            // instead. A miss in both is only written to the trace log.
            if (key != null)
            {
                // The add branch stores null only if the key disappeared between the scan and this
                // call. The null check below then removes that placeholder again.
                var result = observableCache.AddOrUpdate(key,
                    k => null,
                    (k, observable) =>
                    {
                        if (observable != null)
                        {
                            observable.UsageCount--;
                            log.Debug(m => m("Decreasing usage count for subscription {0} to {1}'.", observable, observable.UsageCount));
                        }

                        return observable;
                    });

                // The entry is removed once its count reaches zero or below, or when it holds
                // null. A negative count is logged as a warning first.
                if (result == null || result.UsageCount <= 0)
                {
                    if (result?.UsageCount < 0)
                        log.Warn(m => m("Observable UsageCount is less than zero ({0}) for subscription {1}", result.UsageCount, result));

                    // If another caller removed the entry first, TryRemove fails and nothing is
                    // disposed here.
                    if (observableCache.TryRemove(key, out var removed))
                    {
                        log.Debug(m => m("Last subscriber has unsubscribed from subscription {0}'. Disposing Observable.", removed));
                        removed?.Dispose();
                    }
                }
            }
            else if (!ObservableRelationship.Unsubscribe(subscriptionID))
            {
                log.Trace(m => m("Trying to unsubscribe from non-existent subscription {0}", subscriptionID));
            }

            // Returns true whether or not either cache knew the ID.
            return true;
        }
    }

    public static class ObservableRelationship
    {
        /// <summary>
        /// A plain Dictionary; every access in the methods below happens under a lock on the
        /// dictionary itself.
        /// </summary>
        private static readonly Dictionary<string, IServerObservable> observableCache = new Dictionary<string, IServerObservable>();

        public static ObservableRelationship<TParent, TChild> Resolve<TParent, TChild>(TParent parent, Func<TParent, object> idSelector, Expression<Func<TParent, ICollection<TChild>>> expression)
            where TParent : class
            where TChild : class
        {
            // The key joins the parent type, the parent's ID and the collection lambda text, so
            // each parent ID gets its own subscription. A parent with ID 42 yields the type name,
            // then "(42)", then the lambda text.
            var key = $"{typeof(TParent).FullName} ({idSelector(parent)}) {expression.ToLambdaString()}";

            lock (observableCache)
            {
                // The first caller creates the subscription with a count of 1; later callers only
                // increment it.
                if (!observableCache.ContainsKey(key))
                {
                    var builderPropertyInfo = expression.GetPropertyInfo();
                    var observable = new ObservableRelationship<TParent, TChild>(builderPropertyInfo, parent, idSelector) { Description = key };

                    observableCache.Add(key, observable);
                }
                else
                {
                    observableCache[key].UsageCount++;
                }

                // This read happens while the lock is still held.
                return (ObservableRelationship<TParent, TChild>)observableCache[key];
            }
        }

        /// <summary>
        /// Takes one user off the relationship subscription with this ID; the last one removes
        /// and disposes it. Returns false when no relationship subscription has this ID.
        /// </summary>
        public static bool Unsubscribe(Guid subscriptionID)
        {
            lock (observableCache)
            {
                var key = observableCache.Where(m => m.Value.SubscriptionID == subscriptionID)
                    .Select(m => m.Key)
                    .FirstOrDefault();

                if (key == null)
                    return false;

                var observable = observableCache[key];
                // Unlike the entity-set version, a negative count is not logged; any count at or
                // below zero removes and disposes.
                observable.UsageCount--;

                if (observable.UsageCount <= 0)
                {
                    observableCache.Remove(key);
                    observable.Dispose();
                }

                return true;
            }
        }
    }


    /// <summary>
    /// Watches one parent's child collection. It keeps the parent and that parent's ID, and on each
    /// save reports children linked to or unlinked from it.
    /// </summary>
    public class ObservableRelationship<TParent, TChild> : IServerObservable
        where TChild : class
    {
        public readonly PropertyInfo DbSetPropertyInfo;
        private readonly TParent parent;
        private bool disposedValue;


        public ObservableRelationship(PropertyInfo dbSetPropertyInfo, TParent parent, Func<TParent, object> idSelector)
        {
            this.DbSetPropertyInfo = dbSetPropertyInfo;
            this.parent = parent;
            this.IdSelector = idSelector;
            // The ID is captured once. Later matches compare it with IdSelector applied to parents
            // in relationship changes, using Equals, so boxed value-type IDs compare by value.
            this.ParentId = idSelector(parent);
            this.SubscriptionID = Guid.NewGuid();

            // Attached at construction and detached only by Dispose(true).
            ObservableDbTracker.SavedChanges += DataContext_SavedChanges;
        }

        public Guid SubscriptionID { get; set; }
        public Type ItemType => typeof(TChild);
        public object ParentId { get; set; }
        public Func<TParent, object> IdSelector { get; set; }
        /// <summary>
        /// Like ObservableDbSet this starts at 1, and each later Resolve adds one.
        /// </summary>
        public int UsageCount { get; set; } = 1;
        public string Description { get; internal set; }


        public Sylenix.CS.Universal.Models.ObservableResponse<TChild> ToObservableResponse()
        {
            // Reads the collection of the parent this subscription was created for.
            return ToObservableResponse(parent);
        }

        public Sylenix.CS.Universal.Models.ObservableResponse<TChild> ToObservableResponse(TParent context)
        {
            // Reads the collection property from the given parent; no filter is applied on top of
            // it.
            var collection = DbSetPropertyInfo.GetValue(context);
            var query = ObservableDbSet.AsQueryable<TChild>(collection);

            var serverResponse = new Sylenix.CS.Universal.Models.ObservableResponse<TChild>(SubscriptionID, query);

            return serverResponse;
        }

        public override string ToString()
        {
            return $"'{Description}' (id: {SubscriptionID})";
        }


        /// <summary>
        /// Determines if a change in the database should notify a subscriber of the ObservableRelationship
        /// 
        /// To determine if an entity state applies to the children, query the opposite
        /// 
        /// i.e. when the parent marked 'deleted', the children get marked 'modified'
        ///      conversely, when a child gets marked 'deleted', the parent gets marked 'modified
        /// 
        /// this scenario only applies for 'deleted' as 'modified' relationship entity states are
        /// tracked indpendently for parent and child. child relationship changes will only see modified
        /// on the chile even though the state of the parent is marked 'unchanged'
        /// </summary>
        void DataContext_SavedChanges(object sender, SavedChangesEventArgs e)
        {
            // Only Added and Deleted relationship entries are reported. Other states, and the
            // entity-level lists in e, play no part here.
            var newItemsToNotify = GetApplicableChanges(e, RelationshipState.Added);
            var removedItemsToNotify = GetApplicableChanges(e, RelationshipState.Deleted);


            var eventArgs = new SavedChangesEventArgs
            {
                NewItems = newItemsToNotify.ToList(),
                OldItems = removedItemsToNotify.ToList()
            };

            // No event is raised when neither list has entries.
            if (eventArgs.NewItems.Any() || eventArgs.OldItems.Any())
                ObservableDbTracker.InvokeCollectionModified(this, eventArgs);
        }

        private IEnumerable<TChild> GetApplicableChanges(SavedChangesEventArgs e, RelationshipState entityState)
        {
            // Keeps changes in the wanted state whose two ends are a TChild and a TParent, in
            // either order, and turns each into a parent-child pair. Only pairs whose parent ID
            // equals ParentId remain. A Deleted link between child C and a parent with ID 42
            // reaches the subscription for 42 as old item C. The sequence is lazy until the
            // handler's ToList runs it.
            var result = e.RelationshipChanges.Where(m => m.State == entityState)
                .Where(m => (m.Entity1 is TChild && m.Entity2 is TParent) || (m.Entity1 is TParent && m.Entity2 is TChild))
                .Select(m => m.Entity1 is TParent parent
                    ? new { Parent = parent, Child = (TChild)m.Entity2 }
                    : new { Parent = (TParent)m.Entity2, Child = (TChild)m.Entity1 })
                .Where(m => ParentId.Equals(IdSelector(m.Parent))).Select(m => m.Child);

            return result;
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes a repeated Dispose do nothing, so the handler is removed once at
            // most.
            if (!disposedValue)
            {
                if (disposing)
                {
                    ObservableDbTracker.SavedChanges -= this.DataContext_SavedChanges;
                }

                disposedValue = true;
            }
        }
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
