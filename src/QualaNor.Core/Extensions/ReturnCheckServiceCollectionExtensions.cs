/*
 * Registers the return checks as transient IReturnCheck services; consumers of
 * IEnumerable<IReturnCheck> receive one instance of each.
 */
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks.Interfaces;

namespace QualaNor.Core.Extensions
{
    public static class ReturnCheckServiceCollectionExtensions
    {
        public static TServiceCollection AddReturnChecks<TServiceCollection>(this TServiceCollection services)
            where TServiceCollection : IServiceCollection
        {
            // SensorResultCheck is the only check added here.
            services.AddReturnCheck<SensorResultCheck>();

            return services;
        }

        public static IServiceCollection AddReturnCheck<TReturnCheck>(this IServiceCollection services)
            where TReturnCheck : class, IReturnCheck
        {
            // Registered only under the interface, so a check cannot be resolved by its concrete
            // type.
            services.AddTransient<IReturnCheck, TReturnCheck>();
            return services;
        }
    }
}
