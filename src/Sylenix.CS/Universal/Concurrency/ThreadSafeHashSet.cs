using System.Collections;
using System.Collections.Generic;

namespace Sylenix.CS.Universal.Concurrency {
    /// <inheritdoc />
    /// <summary>
    /// A thread-safe hash set. Enumeration walks a snapshot, so the set may change meanwhile.
    /// </summary>
    public class ThreadSafeHashSet<T> : ICollection<T> {
        private readonly HashSet<T> set = new HashSet<T>();

        /// <summary>
        /// The number of items in the set.
        /// </summary>
        public int Count {
            get { lock (set) return set.Count; }
        }

        public bool IsReadOnly => false;

        /// <summary>
        /// Adds the item; returns false if the set already holds it.
        /// </summary>
        public bool Add(T item) {
            lock (set) return set.Add(item);
        }

        void ICollection<T>.Add(T item) => Add(item);

        /// <summary>
        /// Removes the item; returns false if the set did not hold it.
        /// </summary>
        public bool Remove(T item) {
            lock (set) return set.Remove(item);
        }

        public bool Contains(T item) {
            lock (set) return set.Contains(item);
        }

        public void Clear() {
            lock (set) set.Clear();
        }

        public void CopyTo(T[] array, int arrayIndex) {
            lock (set) set.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator() {
            T[] snapshot;
            lock (set) {
                snapshot = new T[set.Count];
                set.CopyTo(snapshot);
            }
            return ((IEnumerable<T>)snapshot).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
