/*
 * Hooks actions onto an ObservableCollection's change events: per added item, per removed item,
 * per item property change, and to keep items sorted by a property. Each attach wraps the caller's
 * action in a CollectionChanged handler and stores it, keyed by that action, in a per-collection
 * table so the matching Detach can unsubscribe it. The higher-level helpers build on the lower
 * ones. Property tracking subscribes to PropertyChanged as items arrive and unsubscribes as they
 * leave, and ordering reacts to those property changes and to adds by moving one item with a
 * Remove and an Insert.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;

using Sylenix.CS.Models;
using Sylenix.Collections.Specialized;
using Sylenix.Linq.Expressions;

namespace Sylenix.Collections.ObjectModel
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Maps each collection to the delegates it was given, so Detach can find the wrapping
        /// handler. Adding the same action to the same collection twice throws a duplicate key
        /// error. The table holds its collections weakly, so a collection dropped without Detach
        /// is collected together with its handlers.
        /// </summary>
        private static readonly ConditionalWeakTable<System.Collections.IList, Dictionary<object, NotifyCollectionChangedEventHandler>> handlerDictionary = 
            new ConditionalWeakTable<System.Collections.IList, Dictionary<object, NotifyCollectionChangedEventHandler>>();

        /// <summary>
        /// Removes items one at a time from the front, so each removal raises its own Remove event
        /// with the item in OldItems, which AttachToItemRemoved handlers need; Clear would raise a
        /// single Reset that those handlers reject.
        /// </summary>
        public static void RemoveAll<T>(this ObservableCollection<T> collection)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(0);
            }
        }
        
        /// <summary>
        /// Runs the action once now if asked, then on every CollectionChanged event of any kind,
        /// ignoring the event details; the action itself is the key under which the wrapping
        /// handler is stored.
        /// </summary>
        [Obsolete("OnCollectionChanged is deprecated, please use INotifyCollectionChangedExtensions.AttachCollectionChanged instead.")]
        public static void OnCollectionChanged<T>(this ObservableCollection<T> collection, Action action, bool invokeOnAttach = true)
        {
            NotifyCollectionChangedEventHandler handler = (sender, e) => action();
            
            if (invokeOnAttach)
            {
                action();
            }

            collection.Attach(action, handler);
        }

        /// <summary>
        /// Keeps a back-reference property in step with membership. With o =&gt; o.Customer, every
        /// current and later-added item gets Customer set to entity, and a removed item gets it set
        /// to null. Both actions are lambdas made here, so no caller holds the delegates Detach
        /// would need as keys.
        /// </summary>
        public static void AttachForeignEntity<TForeign, TItem>(this ObservableCollection<TItem> collection, Expression<Func<TItem, TForeign>> expression, TForeign entity)
        {
            var propertyInfo = expression.GetPropertyInfo();
            collection.AttachToItemAdded(item => propertyInfo.SetValue(item, entity), true);
            collection.AttachToItemRemoved(item => propertyInfo.SetValue(item, null), false);
        }

        /// <summary>
        /// Runs the action for each item in an event's NewItems, which Move and Replace events fill
        /// as well as Add; a Reset has no NewItems and calls nothing. With invokeOnAttach the
        /// action first runs once per current item.
        /// </summary>
        public static void AttachToItemAdded<T>(this ObservableCollection<T> collection, Action<T> action, bool invokeOnAttach = true)
        {
            NotifyCollectionChangedEventHandler handler = (sender, e) =>
            {
                if (e.NewItems != null)
                {
                    foreach (T item in e.NewItems)
                    {
                        action(item);
                    }
                }
            };
            
            if (invokeOnAttach)
            {
                foreach (var item in collection)
                {
                    action(item);
                }
            }

            collection.Attach(action, handler);
        }

        /// <summary>
        /// The action runs over the current items before its handler is unsubscribed. Because the
        /// table is keyed only by the delegate, this also detaches a handler registered through
        /// AttachToItemRemoved with the same action.
        /// </summary>
        public static void DetachFromItemAdded<T>(this ObservableCollection<T> collection, Action<T> action, bool invokeOnDetach = false)
        {
            if (invokeOnDetach)
            {
                foreach (var item in collection)
                {
                    action(item);
                }
            }

            collection.Detach(action);
        }

        public static void AttachToItemRemoved<T>(this ObservableCollection<T> collection, Action<T> action, bool invokeOnAttach = true)
        {
            if (invokeOnAttach)
            {
                foreach (var item in collection)
                {
                    action(item);
                }
            }

            NotifyCollectionChangedEventHandler handler = (sender, e) =>
            {
                // Reset carries no OldItems, so the removed items cannot be passed to the action;
                // the exception comes from inside Clear, after the collection has already emptied.
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    throw new NotSupportedException("Cannot reset a collection when the AttachToItemRemoved extension method has been used. Consider using the RemoveAll extension method instead of Clear.");
                }

                if (e.OldItems != null)
                {
                    foreach (T item in e.OldItems)
                    {
                        action(item);
                    }
                }
            };

            collection.Attach(action, handler);
        }

        public static void AttachToItemPropertyChanged<T>(this ObservableCollection<T> collection, Action<T> onchange, bool invokeOnAdd = true, bool invokeOnRemove = true)
            where T : NotifyPropertyChanged
        {
            collection.AttachToItemPropertyChanged((Expression<Func<T, object>>)null, onchange, invokeOnAdd, invokeOnRemove);
        }

        /// <summary>
        /// Keeps one PropertyChanged handler on each item while it is in the collection and calls
        /// onchange when the named property changes, or any property when expression is null.
        /// invokeOnAdd also covers the items present at attach time, so onchange fires once for
        /// each of them during this call.
        /// </summary>
        public static void AttachToItemPropertyChanged<TItem, TProperty>(this ObservableCollection<TItem> collection, Expression<Func<TItem, TProperty>> expression, Action<TItem> onchange, bool invokeOnAdd = true, bool invokeOnRemove = true)
            where TItem : NotifyPropertyChanged
        {
            var propertyInfo = expression == null ? null : expression.GetPropertyInfo();
            
            PropertyChangedEventHandler handler = (sender, e) =>
            {
                // Compares names only, so an event with a null or empty PropertyName reaches
                // onchange only when no expression was given.
                if (propertyInfo == null || e.PropertyName == propertyInfo.Name)
                {
                    onchange((TItem)sender);
                }
            };
            
            // Passing true subscribes current items here; the loop at the end resubscribes them,
            // so each existing item holds the handler once.
            collection.AttachToItemAdded(item =>
            {
                if (invokeOnAdd)
                {
                    onchange(item);
                }
                
                item.PropertyChanged += handler;
            }, true);

            collection.AttachToItemRemoved(item =>
            {
                // A removed item gets one last onchange call before its handler is taken off.
                if (invokeOnRemove)
                {
                    onchange(item);
                }

                item.PropertyChanged -= handler;
            }, false);
            
            foreach (var item in collection.ToList())
            {
                item.PropertyChanged -= handler;
                item.PropertyChanged += handler;
            }
        }
        
        /// <summary>
        /// Keeps the collection sorted ascending by the selected property, re-sorting when that
        /// property changes on an item and when an item is added.
        /// </summary>
        public static void MaintainOrderBy<TItem, TOrderBy>(this ObservableCollection<TItem> collection, Expression<Func<TItem, TOrderBy>> expression)
            where TItem : NotifyPropertyChanged
            where TOrderBy : IComparable
        {
            collection.MaintainOrderBy(expression, true);
        }

        /// <summary>
        /// An item counts as out of place here when its value is greater than the one before it.
        /// </summary>
        public static void MaintainOrderByDescending<TItem, TOrderBy>(this ObservableCollection<TItem> collection, Expression<Func<TItem, TOrderBy>> expression)
            where TItem : NotifyPropertyChanged
            where TOrderBy : IComparable
        {
            collection.MaintainOrderBy(expression, false);
        }

        /// <summary>
        /// On each change, scans the collection and, when an item is found out of order, moves the
        /// changed item in front of the first other item it sorts before, or last. Only one item
        /// moves per call.
        /// </summary>
        private static void MaintainOrderBy<TItem, TOrderBy>(this ObservableCollection<TItem> collection, Expression<Func<TItem, TOrderBy>> expression, bool isAscending)
            where TItem : NotifyPropertyChanged
            where TOrderBy : IComparable
        {
            var propertyInfo = expression.GetPropertyInfo();

            // For example, take ascending values 1, 3, 2 with toResort holding 2. The scan stops
            // at 2 because 2 < 3, and the target is the item holding 3. Removing 2 and inserting
            // it at the index of 3 gives 1, 2, 3. Equal values never count as out of order, and
            // the strict target test puts a moved item behind others with the same value.
            Action<TItem> action = toResort =>
            {
                var list = collection.ToList();

                // The first item has no predecessor, so it is never compared.
                bool hasPrevious = false;
                TOrderBy previous = default(TOrderBy);
                foreach (var item in list)
                {
                    var value = (TOrderBy)propertyInfo.GetValue(item);
                    var comparison = hasPrevious ? value.CompareTo(previous) : 0;
                    if (isAscending && comparison < 0 || !isAscending && comparison > 0)
                    {
                        var resortValue = (TOrderBy)propertyInfo.GetValue(toResort);
                        var target = list.FirstOrDefault(other => !ReferenceEquals(other, toResort) && (isAscending
                                ? resortValue.CompareTo(propertyInfo.GetValue(other)) < 0
                                : resortValue.CompareTo(propertyInfo.GetValue(other)) > 0));
                        // Remove and Insert raise Remove and Add events, not Move. The hooks from
                        // AttachToItemPropertyChanged therefore take the item's handler off and
                        // put it back, and the Add hook below queues one more re-sort of the same
                        // item.
                        collection.Remove(toResort);
                        // Takes the index after the removal, so the item is inserted directly
                        // before the target item, or last when no item follows it.
                        collection.Insert(target == null ? collection.Count : collection.IndexOf(target), toResort);
                        break;
                    }

                    previous = value;
                    hasPrevious = true;
                }
            };

            // false, false keeps adds and removes from calling the action through this hook, so it
            // runs only on changes to the ordering property.
            collection.AttachToItemPropertyChanged(expression, action, false, false);
            // An added item is re-sorted after the Add event, on the current context (the GUI
            // thread's), as the collection refuses changes while it raises CollectionChanged to
            // more than one handler. A removal leaves the order as it is.
            collection.AttachToItemAdded(item =>
            {
                // The item may have left the collection before the posted callback runs, hence the
                // Contains check. Without a current context, the re-sort runs at once inside the
                // Add event.
                if (SynchronizationContext.Current is SynchronizationContext context)
                    context.Post(_ => { if (collection.Contains(item)) action(item); }, null);
                else
                    action(item);
            }, false);
            
            // Re-sorts each item of a snapshot in turn; enumerating the collection itself would
            // throw once a step moves an item.
            foreach (var item in collection.ToList())
            {
                action(item);
            }
        }

        private static void Attach<T>(this ObservableCollection<T> collection, Action<T> action, NotifyCollectionChangedEventHandler handler)
        {
            // Keys compare by delegate equality, so two delegates for the same method and target
            // count as the same action.
            handlerDictionary.GetOrCreateValue(collection).Add(action, handler);
            collection.CollectionChanged += handler;
        }

        private static void Attach<T>(this ObservableCollection<T> collection, Action action, NotifyCollectionChangedEventHandler handler)
        {
            handlerDictionary.GetOrCreateValue(collection).Add(action, handler);
            collection.CollectionChanged += handler;
        }

        private static void Detach<T>(this ObservableCollection<T> collection, Action<T> action)
        {
            // GetOrCreateValue adds an empty dictionary for a collection never attached to. The
            // indexer then throws KeyNotFoundException for an unknown action before anything is
            // unsubscribed.
            var handlers = handlerDictionary.GetOrCreateValue(collection);
            var handler = handlers[action];
            collection.CollectionChanged -= handler;
            handlers.Remove(action);
        }

        private static void Detach<T>(this ObservableCollection<T> collection, Action action)
        {
            var handlers = handlerDictionary.GetOrCreateValue(collection);
            var handler = handlers[action];
            collection.CollectionChanged -= handler;
            handlers.Remove(action);
        }
    }
}
