/*
 * Creates query subscriptions through dependency injection.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace QualaNor.Core.DbQuerying
{
    public class DbQuerySubscriptionFactory
    {
        private readonly IServiceProvider serviceProvider;

        public DbQuerySubscriptionFactory(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        /// <summary>
        /// The DbQuery is passed explicitly. The scope factory and the HTTP context accessor that
        /// the constructor needs come from the service provider.
        /// </summary>
        public DbQuerySubscription<TSourceEntity, TRow> Create<TSourceEntity, TRow>(DbQuery<TSourceEntity, TRow> dbQuery)
        {
            var dbQuerySubscription = ActivatorUtilities.CreateInstance<DbQuerySubscription<TSourceEntity, TRow>>(serviceProvider, dbQuery);
            return dbQuerySubscription;
        }
    }
}
