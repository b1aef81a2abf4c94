/*
 * Carries one page query: Skip rows to pass over, an optional Take page size, sort keys and an
 * optional filter.
 */
using BraviTra.Core.Net.Filters.Abstractions;
using IndexFilter = BraviTra.Core.Net.Filters.Abstractions.IndexFilter;

namespace BraviTra.Core.Paginators.Paging
{
    public class PagingRequest
    {
        public string ConnectionId { get; set; }

        public int Skip { get; set; }

        /// <summary>
        /// Paginator always sets Take; when it is 0, Paginator reports zero pages and index 0.
        /// </summary>
        public int? Take { get; set; }

        public OrderSelectorCollection OrderBy { get; set; }

        public IndexFilter Filter { get; set; }

        public PagingRequest(IndexFilter filter = null)
        {
            Filter = filter;
        }
    }
}
