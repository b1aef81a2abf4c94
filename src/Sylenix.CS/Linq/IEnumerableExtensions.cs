/*
 * Adds LINQ-style helpers: fixed-size chunks, de-duplication by key, random picks through a
 * shuffle, an Any that also returns the first match, and joining with a separate last separator.
 * Chunk, DistinctBy and Shuffle are deferred; the others run at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Sylenix.Linq
{
    public static class IEnumerableExtensions
    {
        private static readonly Random random = new Random();

        /// <summary>
        /// Groups by index divided by chunkSize, so with chunkSize 3, seven items give chunks of 3,
        /// 3 and 1. The whole source is read on first enumeration, and a chunkSize of 0 throws
        /// DivideByZeroException then.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Chunk<T>(this IEnumerable<T> source, int chunkSize)
        {
            return source.
                     Select((x, i) => new { Index = i, Value = x })
                     .GroupBy(x => x.Index / chunkSize)
                     .Select(x => x.Select(v => v.Value));
        }

        /// <summary>
        /// Yields the first element seen for each key, in source order.
        /// </summary>
        public static IEnumerable<TItem> DistinctBy<TItem, TKey>(this IEnumerable<TItem> source, Func<TItem, TKey> keySelector)
        {
            var seenKeys = new HashSet<TKey>();
            foreach (TItem element in source)
            {
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }

        public static T Random<T>(this IEnumerable<T> collection)
        {
            return Shuffle(collection).First();
        }

        public static T RandomOrDefault<T>(this IEnumerable<T> collection)
        {
            return Shuffle(collection).FirstOrDefault();
        }

        /// <summary>
        /// Each element gets one random sort key, and every enumeration draws new keys, so the
        /// order differs each time.
        /// </summary>
        public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> collection)
        {
            return collection.OrderBy(m => random.Next());
        }

        public static bool Any<TSource>(this IEnumerable<TSource> source, out TSource firstOrDefault)
        {
            return source.Any(m => true, out firstOrDefault);
        }

        /// <summary>
        /// Determines whether any element of a sequence satisfies a condition.
        /// </summary>
        /// <typeparam name="TSource">The type of the elements of <paramref name="source"/>.</typeparam>
        /// <param name="source">An <see cref="T:System.Collections.Generic.IEnumerable`1"/> whose elements to apply the predicate to.</param>
        /// <param name="predicate">A function to test each element for a condition.</param>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="source"/> is null.</exception>
        /// <returns>Returns false if no first or default exist.</returns>
        public static bool Any<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate, out TSource firstOrDefault)
        {
            // The flag is kept apart from the returned element because a match may itself equal
            // default, as 0 does in [0, 5] with m == 0.
            var result = false;

            firstOrDefault = source.FirstOrDefault(m =>
            {
                var match = predicate(m);

                if (match)
                {
                    result = true;
                }

                return match;
            });

            return result;
        }

        public static string StringJoin<T>(this IEnumerable<T> values, string separator)
        {
            return string.Join(separator, values);
        }

        public static string StringJoin<T>(this IEnumerable<T> values, string separator1, string separator2)
        {
            // Works from the end. For a, b, c with ", " and " and ", c is placed first, then " and
            // " and b go before it, then ", " and a, giving "a, b and c". An empty sequence gives
            // an empty string.
            var result = values.Reverse().Select((m, i) => new { Item = m, Index = i }).Aggregate(new StringBuilder(),
                             (sb, m) => (m.Index == 0 ? sb : m.Index == 1 ? sb.Insert(0, separator2) : sb.Insert(0, separator1)).Insert(0, string.Format("{0}", m.Item))).ToString();

            return result;
        }
    }

}
