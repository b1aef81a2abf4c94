/*
 * Creates and reconfigures custom providers by switching on the definition's CustomProviderType;
 * Modbus is the only handled type, and any other value throws NotSupportedException. Creation and
 * update both go through the Configuration setter, so the provider re-parses its JSON settings
 * each time.
 */
using System;
using QualaNor.Providers.Custom.Modbus;

namespace QualaNor.Providers.Custom;

public class CustomProviderFactory
{
    public void UpdateProvider(CustomProvider provider, ICustomProviderDefinition configuration)
    {
        switch (configuration.CustomProviderType)
        {
            case CustomProviderType.Modbus:
                // The cast throws InvalidCastException if the provider passed in isn't a
                // ModbusCustomProvider, even when the definition says Modbus.
                UpdateModbusProvider((ModbusCustomProvider)provider, configuration);
                break;
            default:
                throw new NotSupportedException($"Custom provider type {configuration.CustomProviderType} is not supported.");
        }
    }

    public CustomProvider GetProvider(ICustomProviderDefinition configuration)
    {
        switch (configuration.CustomProviderType)
        {
            case CustomProviderType.Modbus:
                return GetModbusProvider(configuration);
            default:
                throw new NotSupportedException($"Custom provider type {configuration.CustomProviderType} is not supported.");
        }
    }

    public ModbusCustomProvider GetModbusProvider(ICustomProviderDefinition configuration)
    {
        if (configuration.CustomProviderType != CustomProviderType.Modbus)
        {
            throw new ArgumentException($"Configuration must be of type {CustomProviderType.Modbus}", nameof(configuration));
        }

        return new ModbusCustomProvider { Configuration = configuration };
    }

    public void UpdateModbusProvider(ModbusCustomProvider provider, ICustomProviderDefinition configuration)
    {
        if (configuration.CustomProviderType != CustomProviderType.Modbus)
        {
            throw new ArgumentException($"Configuration must be of type {CustomProviderType.Modbus}", nameof(configuration));
        }

        // If the new definition carries no SensorType, the provider's current one is kept; the
        // assignment below then triggers re-parsing of the Json settings.
        configuration.SensorType ??= provider.Configuration.SensorType;
        provider.Configuration = configuration;
    }
}
