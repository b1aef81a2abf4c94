/*
 * Adds LINQ operators: a full outer join that pairs items from both sides by key, and an Except
 * variant that compares elements through a projection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace System.Linq
{
    public static class EnumerableExtensions
    {
        public static IEnumerable<TResult> FullOuterJoin<TOuter, TInner, TKey, TResult>(
            this IEnumerable<TOuter> outer,
            IEnumerable<TInner> inner,
            Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector,
            Func<TOuter, TInner, TResult> resultSelector)
        {
            // Uses the default equality comparer for the key type.
            return outer.FullOuterJoin(inner, outerKeySelector, innerKeySelector, resultSelector, EqualityComparer<TKey>.Default);
        }

        public static IEnumerable<TResult> FullOuterJoin<TOuter, TInner, TKey, TResult>(
            this IEnumerable<TOuter> outer,
            IEnumerable<TInner> inner,
            Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector,
            Func<TOuter, TInner, TResult> resultSelector,
            IEqualityComparer<TKey> comparer)
        {
            // Both lookups are built eagerly when the method is called; only the final projection
            // runs lazily.
            var outerLookup = outer.ToLookup(outerKeySelector, comparer);
            var innerLookup = inner.ToLookup(innerKeySelector, comparer);
            // The comparer-aware set visits each key from either side once; its iteration order is
            // not specified.
            var keys = new HashSet<TKey>(outerLookup.Select(p => p.Key), comparer);
            keys.UnionWith(innerLookup.Select(p => p.Key));

            // DefaultIfEmpty supplies default(TOuter) or default(TInner) for a missing side, and
            // duplicates form a cross product. For example, a key with 2 outer and 3 inner items
            // yields 6 results.
            return keys.SelectMany(key => outerLookup[key].DefaultIfEmpty(),
                (key, xOuter) => new {key, xOuter})
                .SelectMany(a => innerLookup[a.key].DefaultIfEmpty(),
                    (a, xInner) => resultSelector(a.xOuter, xInner));
        }
        
        public static IEnumerable<TSource> Except<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second, Func<TSource, object> selector)
        {
            if (first == null) throw new ArgumentNullException(nameof(first));
            if (second == null) throw new ArgumentNullException(nameof(second));
            if (selector == null) throw new ArgumentNullException(nameof(selector));
            // Arguments are checked at call time because this is not an iterator. The second
            // sequence is re-enumerated and re-projected for every element of first, and
            // projections are compared with object equality.
            return first.Where(m => !second.Select(selector).Contains(selector(m)));
        }
    }
}
