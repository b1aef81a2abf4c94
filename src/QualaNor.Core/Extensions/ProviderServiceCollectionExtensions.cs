/*
 * Adds the data-format readers to dependency injection. AddProviders calls AddProvider once for
 * each reader type. AddProvider registers the reader both under the shared Provider base type,
 * which lets a consumer of IEnumerable<Provider> receive every reader, and under its own type.
 * Both registrations are transient, so every resolution builds a new instance.
 */
using QualaNor.Providers;
using QualaNor.Providers.Ams4;
using QualaNor.Providers.Auto;
using QualaNor.Providers.Bson;
using QualaNor.Providers.Cnet;
using QualaNor.Providers.Dmc;
using QualaNor.Providers.Json;
using QualaNor.Providers.Nmea;
using QualaNor.Providers.PackEye;
using QualaNor.Providers.RadEye;
using QualaNor.Providers.RadHaloBinary;
using QualaNor.Providers.Rpc1000;
using QualaNor.Providers.SensorPortal;
using QualaNor.Providers.Wam500;
using QualaNor.Providers.Xml;
using Microsoft.Extensions.DependencyInjection;

namespace QualaNor.Core.Extensions
{
    public static class ProviderServiceCollectionExtensions
    {
        /// <summary>
        /// Registers every built-in data-format reader in the tree (the ARM-1000, CNET hub, DNT, EPD and
        /// RadHalo readers are not). A reader missing from this list cannot be resolved through
        /// Provider or its own type.
        /// </summary>
        public static TServiceCollection AddProviders<TServiceCollection>(this TServiceCollection services)
            where TServiceCollection : IServiceCollection
        {
            // With Microsoft's container, IEnumerable<Provider> lists readers in this call order,
            // and resolving a single Provider returns the last one added, XmlProvider.
            services.AddProvider<Ams4Provider>();
            services.AddProvider<AutoProvider>();
            services.AddProvider<BsonProvider>();
            services.AddProvider<DmcProvider>();
            services.AddProvider<JsonProvider>();
            services.AddProvider<NmeaProvider>();
            services.AddProvider<PackEyeProvider>();
            services.AddProvider<RadEyeProvider>();
            services.AddProvider<Rpc1000Provider>();
            services.AddProvider<SensorPortalProvider>();
            services.AddProvider<Wam500Provider>();
            services.AddProvider<XmlProvider>();

            return services;
        }

        /// <summary>
        /// The two registrations are separate, so a reader resolved as Provider and one resolved as
        /// its concrete type are different objects.
        /// </summary>
        public static IServiceCollection AddProvider<TProvider>(this IServiceCollection services)
            where TProvider : Provider
        {
            services.AddTransient<Provider, TProvider>();
            services.AddTransient<TProvider>();
            return services;
        }
    }
}
