/*
 * Builds the dependency-injection registrations for the asset types the program knows.
 * AddAssetTypes chains one AddAssetType call per registration class. Each call instantiates that
 * registration, walks its AssetTypes, and adds every item as a singleton AssetType, and also as a
 * SensorType when it is one. Consumers can then resolve either all asset types or only the sensor
 * types from the container.
 */
using Microsoft.Extensions.DependencyInjection;
using QualaNor.SensorTypes;

using Adr1500Sensor = QualaNor.SensorTypes.Adr1500;
using QualaNor.SensorTypes.AirSampler;
using QualaNor.SensorTypes.Ams4;
using Arm1000Sensor = QualaNor.SensorTypes.Arm1000;
using QualaNor.SensorTypes.BioHarness;
using QualaNor.SensorTypes.Dmc;
using QualaNor.SensorTypes.Epd;
using NeutronEpdSensor = QualaNor.SensorTypes.Epd.Neutron;
using QualaNor.SensorTypes.EpVehicle;
using QualaNor.SensorTypes.HeartRateMonitor;
using QualaNor.SensorTypes.Interlock;
using QualaNor.Providers.Nmea.Internal;
using QualaNor.SensorTypes.PackEye;
using QualaNor.SensorTypes.RadEye;
using QualaNor.SensorTypes.RadFlash;
using QualaNor.SensorTypes.RadHalo;
using QualaNor.SensorTypes.RadioactiveSource;
using Rpc1000Sensor = QualaNor.SensorTypes.Rpc1000;
using QualaNor.SensorTypes.SabreBpm;
using QualaNor.SensorTypes.Tld;
using Wam500Sensor = QualaNor.SensorTypes.Wam500;

namespace QualaNor.Core.Extensions;

public static class AssetTypeServiceCollectionExtensions
{
    /// <summary>
    /// Registers all referenced asset types via <see cref="AddAssetType{TAssetTypeRegistration}"/>.
    /// </summary>
    public static TServiceCollection AddAssetTypes<TServiceCollection>(this TServiceCollection services)
        where TServiceCollection : IServiceCollection
    {
        // Each call adds to the same collection, so this order is the order in which items come
        // back when IEnumerable<AssetType> or IEnumerable<SensorType> is resolved.
        services.AddAssetType<Adr1500Sensor.Adr1500SensorType>()
            .AddAssetType<AirSamplerSensorType>()
            .AddAssetType<Ams4SensorType>()
            .AddAssetType<Arm1000Sensor.Arm1000SensorType>()
            .AddAssetType<BioHarnessSensorType>()
            .AddAssetType<DmcSensorType>()
            .AddAssetType<EpdSensorType>()
            .AddAssetType<NeutronEpdSensor.NeutronEpdSensorType>()
            .AddAssetType<EpVehicleSensorType>()
            .AddAssetType<HeartRateMonitorSensorType>()
            .AddAssetType<InterlockSensorType>()
            .AddAssetType<NmeaSensorType>()
            .AddAssetType<PackEyeSensorType>()
            .AddAssetType<RadEyeSensorType>()
            .AddAssetType<RadFlashSensorType>()
            .AddAssetType<RadHaloSensorType>()
            .AddAssetType<SealedSourceTypeRegistration>()
            .AddAssetType<UnsealedSourceTypeRegistration>()
            .AddAssetType<Rpc1000Sensor.Rpc1000SensorType>()
            .AddAssetType<SabreBpmSensorType>()
            .AddAssetType<TldSensorType>()
            .AddAssetType<Wam500Sensor.Wam500SensorType>();
        // This returns the original services rather than the chain's result. AddAssetType returns
        // IServiceCollection, and returning that would lose the caller's concrete
        // TServiceCollection type.
        return services;
    }

    /// <summary>
    /// Registers all <see cref="AssetType"/>s (including <see cref="SensorType"/>s) provided by the given
    /// <see cref="AssetTypeRegistration"/> as singletons.
    /// </summary>
    public static IServiceCollection AddAssetType<TAssetTypeRegistration>(this IServiceCollection services)
        where TAssetTypeRegistration : AssetTypeRegistration, new()
    {
        // The new() constraint allows a fresh registration per call. Adding the same registration
        // type twice registers its asset types twice, because AddSingleton does not skip
        // duplicates.
        var registration = new TAssetTypeRegistration();

        foreach (var assetType in registration.AssetTypes)
        {
            // The type is registered as a ready instance, so the container hands out this exact
            // object instead of constructing one.
            services.AddSingleton<AssetType>(assetType);
            // A sensor type is also registered under SensorType using the same instance, so it
            // appears in both enumerations, while other asset types appear only under AssetType.
            if (assetType is SensorType sensorType)
                services.AddSingleton<SensorType>(sensorType);
        }

        return services;
    }
}
