/*
 * Registers SamplePointMonitor as a singleton, so every resolution from this container shares one
 * instance.
 */
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.SamplePoints;

namespace QualaNor.Mvc;

public static class RadResponderConfig
{
    internal static IServiceCollection AddRadResponder(this IServiceCollection services)
    {
        services.AddSingleton<SamplePointMonitor>();

        return services;
    }
}
