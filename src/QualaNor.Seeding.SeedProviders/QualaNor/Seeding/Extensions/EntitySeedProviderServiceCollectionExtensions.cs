/*
 * Registers seed providers with the dependency-injection container. AddSeeding registers the core
 * provider for each entity type in a fixed order, and then adds the seeder as IDbEntitySeeder.
 * Each provider goes through AddSeedProvider, which registers it twice: once under the typed
 * interface and once under the non-generic one. Code can then resolve one entity's provider by
 * type, or resolve every provider together as IDbEntitySeedProvider.
 */
using Microsoft.Extensions.DependencyInjection;

using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;
using QualaNor.Core.DbModels.Endpoints;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.CustomFields.Abstractions;

using QualaNor.Seeding.SeedProviders;
using QualaNor.Seeding.SeedProviders.Interfaces;

namespace QualaNor.Seeding.Extensions;

/// <summary>
/// Extension methods for registering <see cref="IDbEntitySeedProvider{TEntity}"/> implementations.
/// </summary>
public static class EntitySeedProviderServiceCollectionExtensions
{
    /// <summary>
    /// Adds all core seed providers that ship with QualaNor.
    /// </summary>
    public static TServiceCollection AddSeeding<TServiceCollection>(this TServiceCollection services)
        where TServiceCollection : IServiceCollection
    {
        // Microsoft dependency injection returns IEnumerable services in registration order, so
        // anything that resolves all IDbEntitySeedProvider services gets them in the order of
        // these lines. Providers that callers add with AddSeedProvider after AddSeeding come after
        // these. AddTransient does not remove duplicates, so calling AddSeeding twice registers
        // every provider twice.
        AddSeedProvider<ScopedModule, ScopedModuleSeedProvider>(services);
        AddSeedProvider<Customer, CustomerSeedProvider>(services);
        AddSeedProvider<Facility, FacilitySeedProvider>(services);
        AddSeedProvider<User, UserSeedProvider>(services);
        AddSeedProvider<Activity, ActivitySeedProvider>(services);
        AddSeedProvider<SensorSettings, SensorSettingsSeedProvider>(services);
        AddSeedProvider<ScopedSensorSettings, ScopedSensorSettingsSeedProvider>(services);
        AddSeedProvider<Sensor, SensorSeedProvider>(services);
        AddSeedProvider<Nuclide, NuclideSeedProvider>(services);
        AddSeedProvider<AssetTypeCategory, AssetTypeCategorySeedProvider>(services);
        AddSeedProvider<CustomAssetType, CustomAssetTypeSeedProvider>(services);
        AddSeedProvider<Asset, AssetSeedProvider>(services);
        AddSeedProvider<AssetState, AssetStateSeedProvider>(services);
        AddSeedProvider<AssetStateRelationship, AssetStateRelationshipSeedProvider>(services);
        AddSeedProvider<IssueReturnPrompt, IssueReturnPromptSeedProvider>(services);
        AddSeedProvider<RoutineTestDefinition, RoutineTestDefinitionSeedProvider>(services);
        AddSeedProvider<CustomFieldDefinition, CustomFieldDefinitionSeedProvider>(services);
        AddSeedProvider<RoutineTestFieldDefinition, RoutineTestFieldDefinitionSeedProvider>(services);
        AddSeedProvider<RoutineTestResult, RoutineTestResultSeedProvider>(services);
        AddSeedProvider<SpatialReferencePoint, SpatialReferencePointSeedProvider>(services);
        AddSeedProvider<GpsReferencePoint, GpsReferencePointSeedProvider>(services);
        AddSeedProvider<SamplePoint, SamplePointSeedProvider>(services);
        AddSeedProvider<TcpEndpoint, TcpEndpointSeedProvider>(services);
        AddSeedProvider<HttpEndpoint, HttpEndpointSeedProvider>(services);
        AddSeedProvider<Zone, ZoneSeedProvider>(services);
        AddSeedProvider<BatchMoveRecord, BatchMoveRecordSeedProvider>(services);
        AddSeedProvider<MediaServer, MediaServerSeedProvider>(services);
        AddSeedProvider<LiveFeed, LiveFeedSeedProvider>(services);
        AddSeedProvider<Company, CompanySeedProvider>(services);
        AddSeedProvider<Department, DepartmentSeedProvider>(services);
        AddSeedProvider<QualificationType, QualificationTypeSeedProvider>(services);
        AddSeedProvider<UserQualification, UserQualificationSeedProvider>(services);
        AddSeedProvider<FitnessCategory, FitnessCategorySeedProvider>(services);
        AddSeedProvider<UserMedical, UserMedicalSeedProvider>(services);
        AddSeedProvider<UserMedicalFitnessCategoryRelationship, UserMedicalFitnessCategoryRelationshipSeedProvider>(services);
        AddSeedProvider<PassbookRecord, PassbookRecordSeedProvider>(services);
        AddSeedProvider<IssueReturnRecord, IssueReturnRecordSeedProvider>(services);
        AddSeedProvider<EventTrigger, EventTriggerSeedProvider>(services);
        AddSeedProvider<TelemetryEvent, TelemetryEventSeedProvider>(services);
        AddSeedProvider<SystemAlertLevel, SystemAlertLevelSeedProvider>(services);
        AddSeedProvider<DoseLimit, DoseLimitSeedProvider>(services);

        // Because this registration is transient, each resolution of IDbEntitySeeder builds a new
        // DbEntitySeeder.
        services.AddTransient<IDbEntitySeeder, DbEntitySeeder>();

        // Returning the caller's own collection type lets further calls be chained without a cast.
        return services;
    }

    // ##########################################################################

    /// <summary>
    /// Registers a custom seed provider implementation for a given entity type.
    /// </summary>
    public static IServiceCollection AddSeedProvider<TEntity, TSeedProvider>(this IServiceCollection services)
        where TEntity : QualaNor.Observable.Models.DbEntity
        where TSeedProvider : class, IDbEntitySeedProvider<TEntity>
    {
        // The typed registration lets a consumer resolve the provider for one entity type
        // directly.
        services.AddTransient<IDbEntitySeedProvider<TEntity>, TSeedProvider>();
        // The non-generic registration makes the provider appear when all IDbEntitySeedProvider
        // services are resolved. Both registrations are transient, so resolving the typed view and
        // the non-generic view gives two separate instances that share no state.
        services.AddTransient<IDbEntitySeedProvider, TSeedProvider>();

        return services;
    }
}
