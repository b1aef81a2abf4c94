/*
 * A list that can be read and changed from several threads and raises collection-change and
 * property-change notifications after each change. Every read and write goes through a
 * reader/writer lock on the inner list. Notifications are raised only after the lock is released,
 * through OnCollectionChanged. Subscribers are split into two groups at subscription time.
 * Handlers added while IsGuiThreadFunc returns true are invoked through RunOnGuiScheduler, and all
 * others are invoked synchronously on the thread that made the change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Sylenix.CS.Universal.Extensions;

namespace Sylenix.CS.Models
{
    public class GuiObservableCollection<T> : NotifyPropertyChanged, IList<T>, IReadOnlyList<T>, INotifyCollectionChanged, IList
    {
        /// <summary>
        /// Hides the base event so subscriptions go into one of the two private handler lists
        /// below.
        /// </summary>
        public new event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                // The thread that subscribes decides the route, not the thread that later changes
                // the list.
                if (IsGuiThreadFunc())
                {
                    _guiCollectionChanged += value;
                }
                else
                {
                    _collectionChanged += value;
                }
            }

            // The handler is removed from both lists because the remover cannot tell which one it
            // was added to; removing a delegate that is absent has no effect.
            remove
            {
                _collectionChanged -= value;
                _guiCollectionChanged -= value;
            }
        }

        public T this[int index]
        {
            get
            {
                using (syncRoot.ReadLock())
                {
                    return inner[index];
                }
            }

            // The old item is read under the same write lock as the assignment, so the Replace
            // event reports the value that was actually overwritten.
            set
            {
                T oldItem;
                using (syncRoot.WriteLock())
                {
                    oldItem = inner[index];
                    inner[index] = value;
                }

                // From here on the lock is released, so handlers run without the write lock held
                // and may read the collection again.
                IList oldItems = new List<T>(new[] { oldItem });
                IList newItems = new List<T>(new[] { value });
                NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newItems, oldItems, index);
                OnCollectionChanged(e);
            }
        }

        object IList.this[int index]
        {
            get => this[index];
            set => this[index] = (T)value;
        }

        public int Count
        {
            get
            {
                using (syncRoot.ReadLock())
                {
                    return inner.Count;
                }
            }
        }

        public bool IsEmpty => Count.Equals(0);

        public bool IsReadOnly => false;

        bool IList.IsFixedSize => false;

        bool ICollection.IsSynchronized => true;

        object ICollection.SyncRoot => syncRoot;

        public void Add(T item)
        {
            int index;
            using (syncRoot.WriteLock())
            {
                index = inner.Count;
                inner.Add(item);
            }

            IList newItems = new List<T>(new[] { item });
            NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newItems, index);
            OnCollectionChanged(e);
        }

        /// <summary>
        /// If value is not a T, including null, nothing is added and -1 is returned. Otherwise the
        /// result is the index of the first equal item, which is earlier than the new position when
        /// a duplicate already exists.
        /// </summary>
        int IList.Add(object value)
        {
            int num = -1;
            if (value is T castItem)
            {
                Add(castItem);
                num = ((IList)this).IndexOf(value);
            }
            return num;
        }

        public void Clear()
        {
            // An already empty list raises no Reset event.
            if (IsEmpty) return;
            using (syncRoot.WriteLock())
            {
                inner.Clear();
            }

            NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            OnCollectionChanged(e);
        }

        public bool Contains(T item)
        {
            using (syncRoot.ReadLock())
            {
                return inner.Contains(item);
            }
        }

        bool IList.Contains(object value)
        {
            if (value is T castItem)
            {
                return Contains(castItem);
            }
            return false;
        }


        public void CopyTo(T[] array, int arrayIndex)
        {
            using (syncRoot.ReadLock())
            {
                inner.CopyTo(array, arrayIndex);
            }
        }

        public void CopyTo(Array array, int index)
        {
            // Casting to T[] throws if the array has a different element type.
            CopyTo((T[])array, index);
        }

        public IEnumerator<T> GetEnumerator()
        {
            using (syncRoot.ReadLock())
            {
                // Returns an enumerator over an array copy taken under the read lock, so later
                // changes do not affect a running enumeration.
                return inner.ToArray().AsEnumerable().GetEnumerator();
            }
        }

        public int IndexOf(T item)
        {
            using (syncRoot.ReadLock())
            {
                return inner.IndexOf(item);
            }
        }

        int IList.IndexOf(object value)
        {
            if (value is T castItem)
            {
                return IndexOf(castItem);
            }
            return -1;
        }

        public void Insert(int index, T item)
        {
            using (syncRoot.WriteLock())
            {
                inner.Insert(index, item);
            }

            IList newItems = new List<T>(new[] { item });
            NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newItems, index);
            OnCollectionChanged(e);
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (T)value);
        }

        public bool Remove(T item)
        {
            int index;
            bool success;
            using (syncRoot.WriteLock())
            {
                // The index is taken before removing because List.Remove drops the first equal
                // item, which is the one IndexOf finds. Both calls run under one lock.
                index = inner.IndexOf(item);
                success = inner.Remove(item);
            }
            // A Remove event is raised only when an item was actually removed.
            if (success)
            {
                IList oldItems = new List<T>(new[] { item });
                NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, oldItems, index);
                OnCollectionChanged(e);
            }
            return success;
        }

        void IList.Remove(object value)
        {
            Remove((T)value);
        }

        public void RemoveAt(int index)
        {
            T oldItem;
            using (syncRoot.WriteLock())
            {
                oldItem = inner[index];
                inner.RemoveAt(index);
            }

            IList oldItems = new List<T>(new[] { oldItem });
            NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, oldItems, index);
            OnCollectionChanged(e);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// newIndex applies to the list after the removal. For example, [a,b,c] with Move(0,2)
        /// becomes [b,c] and then [b,c,a].
        /// </summary>
        public void Move(int oldIndex, int newIndex)
        {
            T oldItem;
            using (syncRoot.WriteLock())
            {
                oldItem = inner[oldIndex];
                inner.RemoveAt(oldIndex);
                inner.Insert(newIndex, oldItem);
            }

            IList movedItems = new List<T>(new[] { oldItem });
            NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, movedItems, newIndex, oldIndex);
            OnCollectionChanged(e);
        }

        public void AddRange(params T[] items)
        {
            AddRange(items.AsEnumerable());
        }

        /// <summary>
        /// The items are copied to a list once so that the event reports exactly what was added.
        /// With 3 existing items and 2 new ones, startIndex is 3 and a single Add event covers
        /// positions 3 and 4.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            if (items.Any())
            {
                int startIndex = Count;
                IList collection = items.ToList();
                using (syncRoot.WriteLock())
                {
                    foreach (T item in collection)
                    {
                        inner.Add(item);
                    }
                }

                NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, collection, startIndex);
                OnCollectionChanged(e);
            }
        }

        public void RemoveRange(params T[] items)
        {
            RemoveRange(items.AsEnumerable());
        }

        /// <summary>
        /// Each requested item removes its first match. Items that are not found are skipped, and a
        /// duplicate in the input removes another matching entry.
        /// </summary>
        public void RemoveRange(IEnumerable<T> items)
        {
            if (items.Any())
            {
                List<T> removedItems = new List<T>();
                List<T> adjustedItems = items.ToList();

                using (syncRoot.WriteLock())
                {
                    foreach (var item in adjustedItems)
                    {
                        if (inner.Remove(item))
                        {
                            removedItems.Add(item);
                        }
                    }
                }

                if (removedItems.Any())
                {
                    // The index is -1 because the removed items may have come from positions that
                    // are not next to each other. One event covers them all.
                    NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItems, -1);
                    OnCollectionChanged(e);
                }
            }
        }

        /// <summary>
        /// Count is announced only when the number of items can have changed. Add (1 new, 0 old)
        /// and Remove qualify, and Reset always does. Replace and Move carry equal counts, so they
        /// raise only "Item[]".
        /// </summary>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.Action.Equals(NotifyCollectionChangedAction.Reset) ||
                !(e.NewItems?.Count ?? 0).Equals(e.OldItems?.Count ?? 0))
            {
                SendPropertyChanged(nameof(Count));
            }
            SendPropertyChanged("Item[]");

            // Non-GUI handlers run synchronously on the calling thread before the GUI dispatch is
            // scheduled.
            _collectionChanged?.Invoke(this, e);
            // The handler is copied to a local first so the scheduled call uses the subscribers
            // present at this moment, even if one unsubscribes before it runs.
            var safeGuiHandler = _guiCollectionChanged;
            if (safeGuiHandler != null)
            {
                RunOnGuiScheduler(() => safeGuiHandler.Invoke(this, e));
            }
        }

        /// <summary>
        /// Every Count notification is followed by one for IsEmpty, which is derived from Count.
        /// </summary>
        protected override void SendPropertyChanged([CallerMemberName] string propertyName = "")
        {
            base.SendPropertyChanged(propertyName);

            if (nameof(Count).Equals(propertyName))
            {
                SendPropertyChanged(nameof(IsEmpty));
            }
        }

        /// <summary>
        /// Holds the items; it is read and written only inside syncRoot lock scopes.
        /// </summary>
        private readonly List<T> inner;
        /// <summary>
        /// Also exposed as ICollection.SyncRoot, and ICollection.IsSynchronized reports true.
        /// </summary>
        private readonly ReaderWriterLockSlim syncRoot;

        private event NotifyCollectionChangedEventHandler _collectionChanged;
        private event NotifyCollectionChangedEventHandler _guiCollectionChanged;

        public GuiObservableCollection() : this(Enumerable.Empty<T>())
        {

        }

        public GuiObservableCollection(IEnumerable<T> collection)
        {
            this.syncRoot = new ReaderWriterLockSlim();
            // Copies the source sequence, so later changes to that sequence are not reflected
            // here.
            this.inner = new List<T>(collection);
        }
    }
}
