// Stand-in for Z.EntityFramework.Plus: the global query-filter registry, read-only here; the program registers no filter, so no query has any.
using System.Collections.Generic;
using System.Linq;

namespace Z.EntityFramework.Plus
{
    public static class QueryFilterManager
    {
        /// <summary>
        /// The filters registered for a query, or null when it has none (always, since none are registered).
        /// </summary>
        public static QueryFilterQueryable GetFilterQueryable(IQueryable query) => null;
    }

    public class QueryFilterQueryable
    {
        public List<BaseQueryFilter> Filters { get; } = new List<BaseQueryFilter>();
    }

    public abstract class BaseQueryFilter
    {
        /// <summary>
        /// The filter as a Func&lt;IQueryable&lt;T&gt;, IQueryable&lt;T&gt;&gt;.
        /// </summary>
        public abstract object GetFilter();
    }
}
