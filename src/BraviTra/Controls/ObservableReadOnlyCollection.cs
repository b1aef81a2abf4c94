/*
 * Presents any enumerable that raises collection-change notifications as a read-only observable
 * view, holding no copy and no state of its own. Reads and event subscriptions go straight to the
 * wrapped collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Sylenix.Observable;

namespace BraviTra.Controls
{
    public class ObservableReadOnlyCollection<TCollection, TItem>
        : IObservableReadOnlyCollection<TItem>
        where TCollection : IEnumerable<TItem>, INotifyCollectionChanged
    {
        private readonly TCollection _inner;

        public ObservableReadOnlyCollection(TCollection inner)
        {
            _inner = inner;
        }

        /// <summary>
        /// ElementAt and Count() use the list or collection members when the inner type has them,
        /// and otherwise walk the sequence from the start.
        /// </summary>
        public TItem this[int i] => _inner.ElementAt(i);

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            // Handlers are attached to the inner collection itself, so this wrapper keeps no
            // reference to them.
            add { _inner.CollectionChanged += value; }
            remove { _inner.CollectionChanged -= value; }
        }

        public int Count => _inner.Count();

        public IEnumerator<TItem> GetEnumerator()
        {
            return _inner.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _inner.GetEnumerator();
        }
    }
}
