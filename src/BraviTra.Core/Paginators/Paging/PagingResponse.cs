/*
 * One page of items plus TotalResultsCount, the count across all pages that Paginator divides by
 * the page size.
 */
using System.Collections.Generic;

namespace BraviTra.Core.Paginators.Paging
{
    public class PagingResponse<TEntity>
    {
        public IReadOnlyCollection<TEntity> Items { get; set; }

        public int TotalResultsCount { get; set; }
    }
}
