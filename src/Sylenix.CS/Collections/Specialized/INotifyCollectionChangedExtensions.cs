/*
 * Lets a single handler treat the collection's current contents as added when it attaches and as
 * removed when it detaches. It does this by invoking the handler directly with a synthetic Add or
 * Remove event that lists every current item.
 */
using System;
using System.Collections.Specialized;
using System.Linq;

namespace Sylenix.Collections.Specialized
{
    public static class INotifyCollectionChangedExtensions
    {
        public static void AttachCollectionChanged(this INotifyCollectionChanged collection, NotifyCollectionChangedEventHandler handler, bool invokeOnAttach = true)
        {
            collection.CollectionChanged += handler;

            if (invokeOnAttach)
            {
                // The check runs after subscribing, so on this exception the handler stays
                // attached.
                if (!(collection is System.Collections.IEnumerable enumerable))
                {
                    throw new InvalidCastException(string.Format("This collection is not an IEnumerable. Set {0} to false or use a different type of collection.", nameof(invokeOnAttach)));
                }
                // This Add event carries no index, so its NewStartingIndex is -1.
                var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, enumerable.Cast<object>().ToList());
                handler(collection, args);
            }
        }

        public static void DetachCollectionChanged(this INotifyCollectionChanged collection, NotifyCollectionChangedEventHandler handler, bool invokeOnDetach = true)
        {
            if (invokeOnDetach)
            {
                if (!(collection is System.Collections.IEnumerable enumerable))
                {
                    throw new InvalidCastException(string.Format("This collection is not an IEnumerable. Set {0} to false or use a different type of collection.", nameof(invokeOnDetach)));
                }

                var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, enumerable.Cast<object>().ToList());
                handler(collection, args);
            }

            collection.CollectionChanged -= handler;
        }
    }
}
