/*
 * Provides a left outer join for IQueryable sources. It uses the GroupJoin, SelectMany and
 * DefaultIfEmpty pattern so the query stays translatable, and hands each matched or unmatched row
 * to a result selector as an InnerOuterPair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace QualaNor.Core.Extensions
{
    /// <summary>
    /// Holds one outer row and its matching inner row, or default when there is no match; the
    /// parameterless constructor and setters serve the object initializer inside the query.
    /// </summary>
    public class InnerOuterPair<TOuter, TInner>
    {
        public InnerOuterPair()
        { }

        public InnerOuterPair(TOuter outerItem, TInner innerItem)
        {
            OuterItem = outerItem;
            InnerItem = innerItem;
        }

        public TOuter OuterItem { get; set; }
        public TInner InnerItem { get; set; }

        /// <summary>
        /// Pairs compare by value through the default comparers of both items, and the hash
        /// combines the same two items, so changing an item after storing the pair in a hash set or
        /// dictionary breaks lookups.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is InnerOuterPair<TOuter, TInner> pair &&
                   EqualityComparer<TOuter>.Default.Equals(OuterItem, pair.OuterItem) &&
                   EqualityComparer<TInner>.Default.Equals(InnerItem, pair.InnerItem);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(OuterItem, InnerItem);
        }
    }

    public static class QueryableExtensions
    {
        /// <summary>
        /// This overload joins one item type to itself and uses the same key selector on both
        /// sides.
        /// </summary>
        public static IQueryable<TResult> LeftJoin<TItem, TKey, TResult>(
            this IQueryable<TItem> outer,
            IQueryable<TItem> inner,
            Expression<Func<TItem, TKey>> keySelector,
            Expression<Func<InnerOuterPair<TItem, TItem>, TResult>> resultSelector)
        {
            return LeftJoin(outer, inner, keySelector, keySelector, resultSelector);
        }

        public static IQueryable<TResult> LeftJoin<TOuter, TInner, TKey, TResult>(
            this IQueryable<TOuter> outer,
            IQueryable<TInner> inner,
            Expression<Func<TOuter, TKey>> outerKeySelector,
            Expression<Func<TInner, TKey>> innerKeySelector,
            Expression<Func<InnerOuterPair<TOuter, TInner>, TResult>> resultSelector)
        {
            // An outer row with three matches gives three pairs; an outer row with none gives one
            // pair whose InnerItem is default, which is null for reference types.
            return outer
                .GroupJoin(
                    inner, 
                    outerKeySelector, 
                    innerKeySelector,
                    (outerItem, innerItems) => new { outerItem, innerItems })
                .SelectMany(m => m.innerItems.DefaultIfEmpty(), (m, innerItem) => new InnerOuterPair<TOuter, TInner>
                { 
                    OuterItem = m.outerItem,
                    InnerItem = innerItem
                })
                .Select(resultSelector);
        }
    }
}
