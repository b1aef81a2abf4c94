/*
 * Replaces a GuiObservableCollection's contents with a new sequence by editing it in place: shared
 * indices are overwritten, then surplus items are removed or missing items are appended, so the
 * collection ends equal in order and length to the sequence.
 */
namespace BraviTra.Core.Extensions
{
    using Sylenix.CS.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class GuiObservableCollectionExtensions
    {
        public static void Repopulate<T>( this GuiObservableCollection<T> collection, IEnumerable<T> newItems )
        {
            // Only the overlapping prefix is overwritten by index. For example, 5 existing items
            // and 3 new ones replace indices 0 to 2 here.
            int range = Math.Min(collection.Count, newItems.Count());

            for( int i = 0 ; i < range ; i++ )
            {
                T newItem = newItems.ElementAt(i);
                collection[i] = newItem;
            }

            if( collection.Count > newItems.Count() )
            {
                // Removal runs from the last index downward so earlier indices stay valid. In the
                // 5-to-3 case, index 4 is removed, then index 3.
                for( int i = collection.Count - 1 ; i >= newItems.Count() ; i-- )
                {
                    collection.RemoveAt(i);
                }
            }
            else if( collection.Count < newItems.Count() )
            {
                // Starts at the current count, so only items beyond the overwritten prefix are
                // appended.
                for( int i = collection.Count ; i < newItems.Count() ; i++ )
                {
                    T newItem = newItems.ElementAt(i);
                    collection.Add(newItem);
                }
            }
        }
    }
}
