/*
 * Registers the concrete measurement sources for the reporting module, each as a transient
 * IMeasurementSource under the same service type. Consumers that resolve
 * IEnumerable<IMeasurementSource> get a new instance of every registered source on each
 * resolution, in registration order. The open generic CustomMeasurementSource is not registered
 * here.
 */
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Modules.Reporting.Models.MeasurementSources;
using QualaNor.SensorTypes.Adr1500;
using QualaNor.SensorTypes.AirSampler;
using QualaNor.SensorTypes.Ams4;
using QualaNor.SensorTypes.Arm1000;
using QualaNor.SensorTypes.BioHarness;
using QualaNor.SensorTypes.Dmc;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Neutron;
using QualaNor.SensorTypes.Interlock;
using QualaNor.SensorTypes.EpVehicle;
using QualaNor.SensorTypes.HeartRateMonitor;
using QualaNor.SensorTypes.PackEye;
using QualaNor.SensorTypes.RadEye;
using QualaNor.SensorTypes.RadFlash;
using QualaNor.SensorTypes.RadHalo;
using QualaNor.SensorTypes.Rpc1000;
using QualaNor.SensorTypes.SabreBpm;
using QualaNor.SensorTypes.Wam500;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

internal static class MeasurementSourceServiceCollectionExtensions
{
    /// <summary>
    /// Uses plain AddTransient rather than TryAdd, so calling this twice registers every source
    /// twice and enumerations then return duplicates; call it once per service collection.
    /// </summary>
    internal static void AddMeasurementSources(this IServiceCollection services)
    {
        services.AddTransient<IMeasurementSource, Adr1500MeasurementSource>();
        services.AddTransient<IMeasurementSource, AirSamplerMeasurementSource>();
        services.AddTransient<IMeasurementSource, Ams4MeasurementSource>();
        services.AddTransient<IMeasurementSource, Arm1000MeasurementSource>();
        services.AddTransient<IMeasurementSource, BioHarnessMeasurementSource>();
        services.AddTransient<IMeasurementSource, DmcMeasurementSource>();
        services.AddTransient<IMeasurementSource, EpdMeasurementSource>();
        services.AddTransient<IMeasurementSource, NeutronEpdMeasurementSource>();
        services.AddTransient<IMeasurementSource, InterlockMeasurementSource>();
        services.AddTransient<IMeasurementSource, EpVehicleMeasurementSource>();
        services.AddTransient<IMeasurementSource, HeartRateMonitorMeasurementSource>();
        services.AddTransient<IMeasurementSource, PackEyeMeasurementSource>();
        services.AddTransient<IMeasurementSource, RadEyeMeasurementSource>();
        services.AddTransient<IMeasurementSource, RadFlashMeasurementSource>();
        services.AddTransient<IMeasurementSource, RadHaloMeasurementSource>();
        services.AddTransient<IMeasurementSource, Rpc1000MeasurementSource>();
        services.AddTransient<IMeasurementSource, SabreBpmMeasurementSource>();
        // Being registered last, Wam500MeasurementSource is what a request for a single
        // IMeasurementSource returns; code wanting any other source has to enumerate the
        // collection.
        services.AddTransient<IMeasurementSource, Wam500MeasurementSource>();
    }
}
