using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using QualaNor.SensorTypes;
using QualaNor.TableStorage;
using Sylenix.Logging;
using Sylenix.Serialization.Converters;
using Sylenix.Serialization.Custom;

namespace QualaNor.Core.Json;

/// <summary>
/// The JSON settings shared by MVC responses, SignalR payloads and the server's own copies, so
/// that every JSON the server writes has the same shape.
/// </summary>
public static class SerializerSettingsExtensions
{
    private static ILogger log => LogHelper.GetLogger(typeof(SerializerSettingsExtensions));

    public static JsonSerializerSettings ConfigureDefaultSerializerSettings(this JsonSerializerSettings settings)
    {
        settings.Converters.Add(new PreciseIsoDateTimeConverter(3));
        settings.TypeNameHandling = TypeNameHandling.Objects;
        settings.TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple;
        // Lazy-loading proxies are written under the name of their entity type.
        settings.SerializationBinder = new EntityProxySerializationBinder();
        settings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
        settings.Error = (sender, args) =>
        {
            log.Warn(m => m("There was an error serializing/deserializing {0}", args.ErrorContext.Error?.Message));
        };
        settings.ContractResolver = new IgnorePropertiesDataContractResolver
        {
            NamingStrategy = new DefaultNamingStrategy()
        }
        .Ignore<Attribute>("TypeId")
        .Ignore<HandlerInfo>("StorageType")
        .Ignore<HandlerInfo>("ProviderMeasurementType")
        .Ignore<SensorType>("MeasurementType")
        .Ignore<SensorType>("Type")
        .Ignore<SensorType>("SettingsType")
        .Ignore<SensorType>("ResultsType");
        return settings;
    }
}
