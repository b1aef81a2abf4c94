/*
 * Base for configurable providers: assigning Configuration stores it and then calls
 * OnConfigurationChanged so subclasses can rebuild derived state, while reading it before any
 * assignment throws.
 */
using System;
using QualaNor.SensorTypes;

namespace QualaNor.Providers.Custom;

public abstract class CustomProvider : Provider
{
    public abstract void OnConfigurationChanged();

    private ICustomProviderDefinition? configuration;

    public required ICustomProviderDefinition Configuration
    {
        get => configuration ?? throw new InvalidOperationException("Configuration has not been initialized.");
        set
        {
            configuration = value;
            OnConfigurationChanged();
        }
    }
}
