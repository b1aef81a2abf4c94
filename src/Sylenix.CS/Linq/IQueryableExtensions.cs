/*
 * Tests a queryable source for elements by counting them and checking for a count above zero.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Sylenix.Linq
{
    public static class IQueryableExtensions
    {
        public static bool Exists<TSource>(this IQueryable<TSource> source, Func<TSource, bool> predicate = null)
        {
            // A Func predicate binds to Enumerable.Count, so filtering runs in memory over the
            // enumerated source.
            var count = predicate != null ? source.Count(predicate) : source.Count();
            var exists = count > 0;
            return exists;
        }
    }
}
