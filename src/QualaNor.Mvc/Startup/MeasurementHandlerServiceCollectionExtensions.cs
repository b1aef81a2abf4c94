using QualaNor.Core.Handlers;
using QualaNor.Core.Handlers.Averaging;
using QualaNor.Core.Handlers.RealTime;
using QualaNor.Core.Handlers.SensorIdle;
using QualaNor.Core.Handlers.SensorState;
using QualaNor.TableStorage;

namespace QualaNor.Mvc.Startup;

/// <summary>Extension methods for registering measurement-related services into the DI container.</summary>
public static class MeasurementHandlerServiceCollectionExtensions
{
    /// <summary>Registers all scoped measurement handler services and hosted background services.</summary>
    /// <typeparam name="TServiceCollection">Service collection type.</typeparam>
    /// <param name="services">The service collection to add services to.</param>
    /// <returns>The same service collection, for chaining.</returns>
    public static TServiceCollection AddMeasurementHandlers<TServiceCollection>(this TServiceCollection services)
        where TServiceCollection : IServiceCollection
    {
        // Singletons so the caches are shared across all scopes and measurements.
        services.AddSingleton<SensorIdleCacheHelper>();
        services.AddSingleton<SensorStateCacheHelper>();

        services.AddHostedService<EventAutoCloseService>();

        services.AddMeasurementHandler<RealTimeHandler>();
        services.AddDeferredMeasurementHandler<EventGeneratorHandler>();
        services.AddDeferredMeasurementHandler<SensorStateHandler>();
        services.AddDeferredMeasurementHandler<OutboundQueueHandler>();
        services.AddDeferredMeasurementHandler<SensorIdleHandler>();

        // One AverageHandler per AveragePeriod value. Each lambda captures its own period because
        // the foreach variable is fresh per iteration.
        foreach (var period in Enum.GetValues<AveragePeriod>())
        {
            services.AddScoped(sp => new AverageHandler(sp.GetRequiredService<ITableStorage>(), period));
            // Resolves all AverageHandlers in the scope and picks the one for this period. Single
            // throws if two enum values map to the same TimeSpan, or if none matches.
            services.AddScoped<IAverageHandler>(sp => sp.GetServices<AverageHandler>().Single(m => m.AveragePeriod == period.ToTimeSpan()));
            // Exposes the same scoped instance as a deferred handler, so each period is processed
            // once per scope.
            services.AddScoped<IDeferredMeasurementHandler>(sp => sp.GetServices<AverageHandler>().Single(m => m.AveragePeriod == period.ToTimeSpan()));
        }

        return services;
    }

    /// <summary>Registers a scoped priority measurement handler.</summary>
    /// <typeparam name="TBackgroundMeasurementHandler">Handler implementation type.</typeparam>
    /// <param name="services">The service collection to add the handler to.</param>
    /// <returns>The same service collection, for chaining.</returns>
    public static IServiceCollection AddMeasurementHandler<TBackgroundMeasurementHandler>(this IServiceCollection services)
        where TBackgroundMeasurementHandler : class, IPriorityMeasurementHandler
    {
        // The concrete type is registered first, and the interface forwards to it, so both resolve
        // to one instance per scope.
        services.AddScoped<TBackgroundMeasurementHandler>();
        services.AddScoped<IPriorityMeasurementHandler>(sp => sp.GetRequiredService<TBackgroundMeasurementHandler>());
        return services;
    }

    /// <summary>Registers a scoped deferred measurement handler.</summary>
    /// <typeparam name="TDeferredBackgroundMeasurementHandler">Handler implementation type.</typeparam>
    /// <param name="services">The service collection to add the handler to.</param>
    /// <returns>The same service collection, for chaining.</returns>
    public static IServiceCollection AddDeferredMeasurementHandler<TDeferredBackgroundMeasurementHandler>(this IServiceCollection services)
        where TDeferredBackgroundMeasurementHandler : class, IDeferredMeasurementHandler
    {
        // Forwarding keeps one instance per scope whether it is resolved by its concrete type or
        // from the IDeferredMeasurementHandler list.
        services.AddScoped<TDeferredBackgroundMeasurementHandler>();
        services.AddScoped<IDeferredMeasurementHandler>(sp => sp.GetRequiredService<TDeferredBackgroundMeasurementHandler>());
        return services;
    }
}
