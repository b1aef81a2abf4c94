/*
 * Filters a query with the request's filter expression, orders it with the request's selectors,
 * and then wraps the result together with the request in a PagingQueryable. The IEnumerable
 * overload turns the collection into a queryable first.
 */
namespace QualaNor.Modules.Paging
{
    public static class PagingExtensions
    {
        public static PagingQueryable<TEntity> Page<TEntity>(this IEnumerable<TEntity> collection, PagingRequest<TEntity> request)
            => collection.AsQueryable().Page(request);

        public static PagingQueryable<TEntity> Page<TEntity>(this IQueryable<TEntity> collection, PagingRequest<TEntity> request)
        {
            var query = collection;

            if (request.Filter != null)
            {
                var filterExpression = request.Filter.GetExpression();

                query = query.Where(filterExpression);
            }

            // Ordering is applied after filtering; without selectors, no ordering is added.
            if (request.OrderBy != null)
                query = request.OrderBy.Apply(query);

            var pagingResult = new PagingQueryable<TEntity>(query, request);

            return pagingResult;
        }
    }
}
