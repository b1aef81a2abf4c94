/*
 * Extends ObservableCollection so that a batch of adds or removes raises one collection-changed
 * event instead of one per item. Each batch method sets a shared suppression flag, changes the
 * list through the base class, clears the flag and then raises one combined event. All of this
 * happens under a private lock that the hiding Add, Remove and Clear also take.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Sylenix.CS.Models
{
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {

        /// <summary>
        /// While true, the override drops every collection-changed event; derived classes can read
        /// or set it.
        /// </summary>
        protected bool _suppressNotification = false;

        private readonly object _syncRoot = new object();

        public ObservableRangeCollection() : base()
        {

        }

        public ObservableRangeCollection(IEnumerable<T> collection) : base(collection)
        {

        }

        /// <summary>
        /// Only collection-changed events are filtered; the base class still raises Count and
        /// indexer property-change notifications for each item.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!_suppressNotification)
            {
                base.OnCollectionChanged(e);
            }
        }

        /// <summary>
        /// These members hide rather than override, so calls made through an ObservableCollection
        /// or interface reference skip the lock.
        /// </summary>
        public new void Clear()
        {
            lock (_syncRoot)
            {
                base.Clear();
            }
        }

        public new void Add(T item)
        {
            lock (_syncRoot)
            {
                base.Add(item);
            }
        }

        public new bool Remove(T item)
        {
            var result = default(bool);
            lock (_syncRoot)
            {
                result = base.Remove(item);
            }
            return result;
        }

        public void AddRange(IEnumerable<T> items)
        {
            if (items != null && items.Any())
            {
                lock (_syncRoot)
                {
                    // Index of the first new item, e.g. 3 when three items already exist.
                    var startingIndex = Count;
                    _suppressNotification = true;
                    foreach (var item in items)
                    {
                        base.Add(item);
                    }
                    _suppressNotification = false;
                    // Any, the loop and ToList each enumerate items, so the sequence must yield
                    // the same items every time.
                    var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items.ToList(), startingIndex);
                    OnCollectionChanged(e);
                }
            }
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            if (items != null && items.Any())
            {
                lock (_syncRoot)
                {
                    // Removed items may sit anywhere and need not be contiguous, so index -1 is
                    // reported instead of a single starting index.
                    var removedItems = new List<T>();
                    _suppressNotification = true;
                    // A value listed twice removes two matching occurrences, because each Remove
                    // takes the first match.
                    foreach (var item in items)
                    {
                        // Items that are not present are skipped silently and left out of the event.
                        if (base.Remove(item))
                        {
                            removedItems.Add(item);
                        }
                    }
                    _suppressNotification = false;
                    if (removedItems.Any())
                    {
                        var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItems, -1);
                        OnCollectionChanged(e);
                    }
                }
            }
        }
    }
}
