using Microsoft.Extensions.DependencyInjection;
using QualaNor.Modules.SyncQueueing.Ordering;
using QualaNor.Modules.SyncQueueing.Ordering.EntityOrderers;
using QualaNor.Modules.SyncQueueing.Ordering.Interfaces;

namespace QualaNor.Modules.SyncQueueing.Extensions;

/// <summary>
/// Provides extension methods for registering entity orderer services and related dependencies in an IServiceCollection.
/// </summary>
/// <remarks>Use these methods to add all standard entity orderers and their resolver as singleton services to
/// your dependency injection container. This enables consistent entity ordering behavior throughout your application
/// without manual registration of each orderer. Example usage: call AddEntityOrderers() on your IServiceCollection
/// during application startup.</remarks>
public static class EntityOrdererServiceCollectionExtensions
{
    /// <summary>
    /// Registers the default entity orderers with the specified service collection.
    /// </summary>
    /// <remarks>This method adds standard entity ordering services to the service collection, enabling
    /// consistent entity ordering behavior throughout the application. It is typically called during application
    /// startup to configure dependency injection.</remarks>
    /// <param name="services">The service collection to which the entity orderer services will be added. Cannot be null.</param>
    /// <returns>The same service collection instance with the entity orderer services registered. This enables method
    /// chaining.</returns>
    public static IServiceCollection AddEntityOrderers(this IServiceCollection services)
    {
        // Each orderer is registered under the same interface, so resolving
        // IEnumerable<IEntityOrderer> yields all four in this order; a single IEntityOrderer would
        // resolve to the last one.
        services.AddSingleton<IEntityOrderer, ZoneOrderer>();
        services.AddSingleton<IEntityOrderer, AssetOrderer>();
        services.AddSingleton<IEntityOrderer, RoutineTestDefinitionOrderer>();
        services.AddSingleton<IEntityOrderer, MenuItemOrderer>();

        // Calling this method twice adds every orderer again, because AddSingleton does not skip
        // existing registrations.
        services.AddSingleton<IEntityOrdererResolver, EntityOrdererResolver>();

        return services;
    }
}
