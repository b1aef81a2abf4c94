using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace QualaNor.Core.Sync
{
    /// <summary>
    /// Equality is decided by hash alone, so two items whose selected values collide on the hash
    /// count as equal.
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
            int xHash = GetHashCode(x);
            int yHash = GetHashCode(y);
            var equal = xHash == yHash;
            return equal;
        }

        public int GetHashCode([DisallowNull] TItem obj)
        {
            TCompare compareItem = selector(obj);
            int compareItemHash = innerComparer.GetHashCode(compareItem);
            return compareItemHash;
        }
    }
}
