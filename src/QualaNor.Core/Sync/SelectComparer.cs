/*
 * Turns an equality comparer over a projected value into one over whole items, as hashed
 * collections and LINQ set operations expect.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace QualaNor.Core.Sync
{
    /// <summary>
    /// Equality is decided by comparing the selected values with the inner comparer.
    /// </summary>
    public class SelectComparer<TItem, TCompare> : IEqualityComparer<TItem>
    {
        private readonly IEqualityComparer<TCompare> innerComparer;
        private readonly Func<TItem, TCompare> selector;

        public SelectComparer(IEqualityComparer<TCompare> inner, Func<TItem, TCompare> selector)
        {
            this.innerComparer = inner;
            this.selector = selector;
        }

        public bool Equals(TItem? x, TItem? y)
        {
            // Nulls are passed straight to the selector, so the selector must accept them.
            var equal = innerComparer.Equals(selector(x!), selector(y!));
            return equal;
        }

        public int GetHashCode([DisallowNull] TItem obj)
        {
            // Hashing the same projected value that Equals compares keeps equal items in the same
            // hash bucket.
            TCompare compareItem = selector(obj);
            int compareItemHash = innerComparer.GetHashCode(compareItem);
            return compareItemHash;
        }
    }
}
