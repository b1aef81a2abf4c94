/*
 * Builds the Newtonsoft.Json settings used for these SignalR payloads.
 * ConfigureDefaultSerializerSettings changes and returns the settings passed to it. It registers a
 * date converter and converters for the sensor result and settings types, and writes .NET type
 * names for objects. Those names are resolved through MappedSerializationBinder, and the contract
 * resolver leaves out listed properties of Attribute, HandlerInfo and SensorType. Serialization
 * errors are logged as warnings.
 */
using System;
using Sylenix.Logging;
using Sylenix.Serialization.Converters;
using Sylenix.Serialization.Custom;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using BraviTra.Core.Net;
using QualaNor.TableStorage;


namespace BraviTra.Core.SignalR;

public static class SerializationConfig
{
    static ILogger log => LogHelper.GetLogger(typeof(SerializationConfig));

    /// <summary>
    /// Converters are appended, so calling this twice on the same settings registers each converter
    /// twice.
    /// </summary>
    public static JsonSerializerSettings ConfigureDefaultSerializerSettings(this JsonSerializerSettings settings)
    {
        settings.Converters.Add(new PreciseIsoDateTimeConverter(3));
        // Each JsonDerivedTypeConverter gets a base type and a list of concrete types; the
        // IEpdResult list below repeats this SensorResult list.
        settings.Converters.Add(new JsonDerivedTypeConverter<QualaNor.SensorTypes.SensorResult>(
            typeof(QualaNor.SensorTypes.Epd.EpdResult),
            typeof(QualaNor.SensorTypes.Epd.Neutron.NeutronEpdResult),
            typeof(QualaNor.SensorTypes.RadFlash.RadFlashResult),
            typeof(QualaNor.SensorTypes.RadEye.RadEyeResult),
            typeof(QualaNor.SensorTypes.Dmc.DmcResult)));
        settings.Converters.Add(new JsonDerivedTypeConverter<QualaNor.SensorTypes.SensorSettings>(
            typeof(QualaNor.SensorTypes.Epd.EpdSettings),
            typeof(QualaNor.SensorTypes.Epd.Neutron.NeutronEpdSettings),
            typeof(QualaNor.SensorTypes.RadFlash.RadFlashSettings),
            typeof(QualaNor.SensorTypes.RadEye.RadEyeSettings),
            typeof(QualaNor.SensorTypes.Dmc.DmcSettings)));
        settings.Converters.Add(new JsonDerivedTypeConverter<QualaNor.SensorTypes.IEpdResult>(
            typeof(QualaNor.SensorTypes.Epd.EpdResult),
            typeof(QualaNor.SensorTypes.Epd.Neutron.NeutronEpdResult),
            typeof(QualaNor.SensorTypes.RadFlash.RadFlashResult),
            typeof(QualaNor.SensorTypes.RadEye.RadEyeResult),
            typeof(QualaNor.SensorTypes.Dmc.DmcResult)));
        // Objects carry a $type name with only the simple assembly name, so reading relies on the
        // binder set below to resolve those names.
        settings.TypeNameHandling = TypeNameHandling.Objects;
        settings.TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple;
        settings.SerializationBinder = new MappedSerializationBinder();
        // Reference loops are skipped rather than raising an error while serializing.
        settings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
        // The handler logs but does not set args.ErrorContext.Handled, so Newtonsoft still throws
        // the error after the warning.
        settings.Error = (sender, args) =>
        {
            log.Warn(m => m("There was an error serializing/deserializing {0}", args.ErrorContext.Error?.Message));
        };
        // DefaultNamingStrategy keeps the C# property names unchanged. Each Ignore call gives a
        // declaring type and a property to leave out, and returns the resolver so the calls chain.
        settings.ContractResolver = new IgnorePropertiesDataContractResolver
        {
            NamingStrategy = new DefaultNamingStrategy()
        }
        .Ignore<Attribute>("TypeId")
        .Ignore<HandlerInfo>("StorageType")
        .Ignore<HandlerInfo>("ProviderMeasurementType")
        .Ignore<QualaNor.SensorTypes.SensorType>("MeasurementType")
        .Ignore<QualaNor.SensorTypes.SensorType>("Type")
        .Ignore<QualaNor.SensorTypes.SensorType>("SettingsType")
        .Ignore<QualaNor.SensorTypes.SensorType>("ResultsType");
        return settings;
    }

    /// <summary>
    /// Any type name ending in RealTimeMeasurementPacket, whatever its assembly or namespace, binds
    /// to the local RealTimeMeasurementPacket type; all other names go to the base binder.
    /// </summary>
    public class MappedSerializationBinder : EntityProxySerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type;
            if (typeName.EndsWith("RealTimeMeasurementPacket"))
            {
                type = typeof(RealTimeMeasurementPacket);
            }
            else
            {
                type = base.BindToType(assemblyName, typeName);
            }
            return type;
        }
    }
}
