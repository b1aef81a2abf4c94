using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Database;
using QualaNor.Providers;
using QualaNor.SensorTypes;
using QualaNor.TableStorage;
using Sylenix.Mvc.Antipattern;
using QualaNor.Observable.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

/// <summary>
/// Reads stored measurements of one measurement type for one sensor over a time range.
/// </summary>
public abstract class MeasurementSource<TMeasurement> : IMeasurementSource
    where TMeasurement : IMeasurement
{
    public Type MeasurementType => typeof(TMeasurement);

    public IEnumerable<TMeasurement> GetData(Guid sensorId, DateTime from, DateTime to)
    {
        // Open a seperate scope for the table storage.
        using var scope = CallContextServiceLocator.Locator.ServiceProvider.CreateScope();
        // Services come from the new scope and are released when it is disposed at the end of the
        // method.
        var tableStorage = scope.ServiceProvider.GetRequiredService<ITableStorage>();

        // SingleOrDefault throws if more than one sensor type has this measurement type; the
        // custom fallback uses Single and throws if the sensor or a matching custom type is
        // missing.
        var sensorType = scope.ServiceProvider.GetRequiredService<ISensorTypeAccessor>().SensorTypes
            // Find the handler that matches the measurement type.
            .SingleOrDefault(m => m.MeasurementType == typeof(TMeasurement))
            // If no match is found, try to find a custom sensor type. 
            ?? scope.ServiceProvider.GetRequiredService<ISensorTypeAccessor>().SensorTypes.Single(m => m is CustomSensorType && m.ID == scope.ServiceProvider.GetRequiredService<CoreDbContext>().Sensors.Single(x => x.ID == sensorId).AssetTypeId);
        var handlerInfo = sensorType!.ToHandlerInfo();

        // If the sensor type is a custom sensor type, we need to override the measurement type
        // used to query for the data.
        if (sensorType is CustomSensorType)
        {
            // Custom types are queried and stored as the requested measurement type instead of the
            // handler's own type.
            handlerInfo.ProviderMeasurementType = typeof(TMeasurement);
            handlerInfo.StorageType = typeof(TMeasurement);
        }

        // Using the GetAwaiter().GetResult() pattern to make the call synchronous.
        // Using ".Result" can cause a deadlock in certain scenarios.
        // https://devblogs.microsoft.com/azure-sdk/asynchronous-programming-in-dotnet-understanding-concurrency-asynchrony-and-parallelism/#attempting-to-make-async-code-synchronous
        var data = tableStorage.Select(
                handlerInfo: handlerInfo,
                sensorId: sensorId,
                from: from,
                to: to)
            .GetAwaiter().GetResult();

        // Newest first. Cast throws at enumeration if a stored item is not a TMeasurement.
        return data.Reverse().Cast<TMeasurement>();
    }
}
