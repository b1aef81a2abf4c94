/*
 * Describes a custom provider's stored settings and the enum that picks which provider
 * implementation handles them.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Providers.Custom.Resources;
using QualaNor.SensorTypes;

namespace QualaNor.Providers.Custom;

[Display(nameof(CustomProviderType), typeof(LocalizedText))]
public enum CustomProviderType
{
    [Display(nameof(LocalizedText.CustomProviderType_Modbus), typeof(LocalizedText))]
    Modbus = 0,
}

public interface ICustomProviderDefinition
{
    CustomProviderType CustomProviderType { get; set; }

    /// <summary>
    /// Provider-specific settings as JSON text; the Modbus provider parses it into
    /// ModbusProviderJsonConfiguration whenever Configuration is assigned.
    /// </summary>
    string Json { get; set; }

    string Name { get; set; }

    bool IsEnabled { get; set; }

    TimeSpan PollInterval { get; set; }

    Guid SensorTypeId { get; set; }

    SensorType SensorType { get; set; }
}
