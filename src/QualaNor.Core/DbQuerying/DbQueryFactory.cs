/*
 * Entry point that binds the current auth context and subscription factory to a table getter. It
 * returns a builder for queries against that table.
 */
using System;
using System.Linq;
using QualaNor.Core.Database;
using QualaNor.Authentication;

namespace QualaNor.Core.DbQuerying
{
    public class DbQueryFactory
    {
        private readonly IAuthContext authContext;
        private readonly DbQuerySubscriptionFactory dbQuerySubscriptionFactory;

        public DbQueryFactory(IAuthContext authContext, DbQuerySubscriptionFactory dbQuerySubscriptionFactory)
        {
            this.authContext = authContext;
            this.dbQuerySubscriptionFactory = dbQuerySubscriptionFactory;
        }

        /// <summary>
        /// The getter is called again on each execution with that execution's own context. So it
        /// must not capture a context of its own.
        /// </summary>
        public DbQueryBuilder<TEntity> ForDbSet<TEntity>(Func<CoreDbContext, IQueryable<TEntity>> tableGetter)
        {
            return new DbQueryBuilder<TEntity>(tableGetter, authContext, dbQuerySubscriptionFactory);
        }
    }
}
