/*
 * Appends a sequence to any collection, using List.AddRange when the target is a List.
 */
using System.Collections.Generic;

namespace QualaNor.Core.Extensions
{
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> range)
        {
            if (collection == null) throw new System.ArgumentNullException(nameof(collection));

            // A null range means nothing to add rather than an error.
            if (range == null) return;
            if (collection is List<T> list) list.AddRange(range);
            else
            {
                foreach (var t in range)
                    collection.Add(t);
            }
        }
    }
}
