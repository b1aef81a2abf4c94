/*
 * Registers the retention jobs with dependency injection, along with a default file system and the
 * storage options. Both retention services are added under one interface, so resolving all of them
 * returns both, while a single resolve returns the one registered last.
 */
using System.IO.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Sylenix.Logging;
using QualaNor.TableStorage.CouchbaseLite.Retention;
using QualaNor.TableStorage.CouchbaseLite.Retention.Abstractions;
using QualaNor.TableStorage.Retention;

namespace QualaNor.TableStorage.CouchbaseLite.Extensions;

public static class CouchbaseLiteServiceCollectionExtensions
{
    public static TServiceCollection AddTableStorageRetentionServices<TServiceCollection>(
    this TServiceCollection services)
        where TServiceCollection : IServiceCollection
    {
        services.AddTransient<ITableStorageRetentionService, TelemetryRetentionService>();
        services.AddTransient<ITableStorageRetentionService, LogRetentionService>();

        // TryAdd keeps any IFileSystem the caller registered earlier.
        services.TryAddTransient<IFileSystem, FileSystem>();
        services.AddOptions<TableStorageOptions>();

        return services;
    }
}
