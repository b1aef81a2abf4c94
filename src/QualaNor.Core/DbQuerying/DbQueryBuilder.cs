/*
 * Holds a table getter together with the auth context and subscription factory, and turns a paging
 * request into a DbQuery.
 */
using System;
using System.Linq;
using QualaNor.Core.Database;
using QualaNor.Modules.Paging;
using QualaNor.Authentication;

namespace QualaNor.Core.DbQuerying
{
    public class DbQueryBuilder<TEntity>
    {
        private readonly IAuthContext authContext;
        private readonly DbQuerySubscriptionFactory dbQuerySubscriptionFactory;

        private readonly Func<CoreDbContext, IQueryable<TEntity>> tableGetter;

        public DbQueryBuilder(Func<CoreDbContext, IQueryable<TEntity>> tableGetter, IAuthContext authContext, DbQuerySubscriptionFactory dbQuerySubscriptionFactory)
        {
            this.tableGetter = tableGetter;
            this.authContext = authContext;
            this.dbQuerySubscriptionFactory = dbQuerySubscriptionFactory;
        }

        /// <summary>
        /// Starts with an identity row selector, so the rows are the entities themselves. Calling
        /// Select on the returned query projects them into another shape.
        /// </summary>
        public DbQuery<TEntity, TEntity> Page(PagingRequest<TEntity> pagingRequest)
        {
            return new DbQuery<TEntity, TEntity>(this.tableGetter, table => table, this.authContext, pagingRequest, this.dbQuerySubscriptionFactory);
        }
    }
}
