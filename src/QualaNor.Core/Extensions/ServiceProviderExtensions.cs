/*
 * Tells whether a service provider is the application's root provider by comparing it with the
 * reference held by the registered RootServiceAccessor.
 */
using QualaNor.Core.Classes;
using System;
using Microsoft.Extensions.DependencyInjection;

namespace QualaNor.Core.Extensions
{
    public static class ServiceProviderExtensions
    {
        public static bool IsRootScope(this IServiceProvider serviceProvider)
        {
            // GetRequiredService throws if RootServiceAccessor has not been registered.
            var serviceAccessor = serviceProvider.GetRequiredService<RootServiceAccessor>();
            var isRootScope = serviceAccessor.RootServiceProvider == serviceProvider;
            return isRootScope;
        }
    }
}
