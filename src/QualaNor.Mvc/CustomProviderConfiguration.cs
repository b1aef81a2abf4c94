using Sylenix.Logging;
using Sylenix.Observable;
using Sylenix.Observable.EventArguments;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Services;
using QualaNor.SensorTypes;
using System;
using System.Linq;

namespace QualaNor.Mvc;

/// <summary>
/// Keeps the custom sensor types and custom provider definitions of the database in their registries:
/// all of them at the start, then each saved change, as the TCP endpoints are kept in step.
/// </summary>
public sealed class CustomProviderConfiguration : IDisposable
{
    private static ILogger log => LogHelper.GetLogger(typeof(CustomProviderConfiguration));

    private readonly ISensorTypeAccessor sensorTypeAccessor;
    private readonly IProviderRegistrator providerRegistrator;
    private readonly CustomMeasurementBuilder customMeasurementBuilder;

    private CustomProviderConfiguration(IServiceProvider serviceProvider)
    {
        sensorTypeAccessor = serviceProvider.GetRequiredService<ISensorTypeAccessor>();
        providerRegistrator = serviceProvider.GetRequiredService<IProviderRegistrator>();
        customMeasurementBuilder = serviceProvider.GetRequiredService<CustomMeasurementBuilder>();
    }

    /// <summary>
    /// Registers the stored types, then the stored definitions (a provider needs its sensor type);
    /// disposing the result stops following the saved changes.
    /// </summary>
    internal static CustomProviderConfiguration Start(IServiceProvider serviceProvider)
    {
        var configuration = new CustomProviderConfiguration(serviceProvider);
        ObservableDbTracker.SavedChanges += configuration.ObservableDbTracker_SavedChanges;

        // Retired types stay registered, so the data of their sensors can still be read.
        using (var db = new CoreDbContext(QualaNor.Core.Authentication.AuthContext.FullSystemAccess) { IncludeDeleted = true })
        {
            foreach (var sensorType in db.AssetTypes.OfType<CustomSensorType>().ToList())
                configuration.Register(sensorType);
            foreach (var definition in db.CustomProviderDefinitions.ToList())
                configuration.Register(definition);
        }
        return configuration;
    }

    public void Dispose() => ObservableDbTracker.SavedChanges -= ObservableDbTracker_SavedChanges;

    private void ObservableDbTracker_SavedChanges(object sender, SavedChangesEventArgs e)
    {
        var changed = e.NewItems.Concat(e.ModifiedItems.Select(m => m.Entity)).ToList();
        foreach (var sensorType in changed.OfType<CustomSensorType>())
            Register(sensorType);

        // A removed definition, or the old name of a renamed one, leaves the registry.
        var renamed = e.ModifiedItems.Where(m => m.Entity is CustomProviderDefinition definition
            && !string.Equals(((CustomProviderDefinition)m.OriginalEntity).Name, definition.Name, StringComparison.OrdinalIgnoreCase));
        foreach (var definition in e.OldItems.Concat(renamed.Select(m => m.OriginalEntity)).OfType<CustomProviderDefinition>())
            providerRegistrator.RemoveCustomProvider(definition);
        foreach (var definition in changed.OfType<CustomProviderDefinition>())
            Register(definition);
    }

    private void Register(CustomSensorType sensorType)
    {
        try
        {
            // A measurement type already built under this name is reused (each save of the type
            // through its controller names a new one).
            sensorType.MeasurementType ??= customMeasurementBuilder.CreateMeasurementType(sensorType);
            sensorTypeAccessor.RegisterCustomSensorType(sensorType);
        }
        catch (Exception ex)
        {
            log.Error(m => m("Unable to register custom sensor type {0}.", sensorType.Name), ex);
        }
    }

    /// <summary>
    /// Only an enabled definition has a provider.
    /// </summary>
    private void Register(CustomProviderDefinition definition)
    {
        try
        {
            if (definition.IsEnabled && !definition.IsDeleted)
                providerRegistrator.RegisterOrUpdateCustomProvider(definition);
            else
                providerRegistrator.RemoveCustomProvider(definition);
        }
        catch (Exception ex)
        {
            log.Error(m => m("Unable to register custom provider {0}.", definition.Name), ex);
        }
    }
}
