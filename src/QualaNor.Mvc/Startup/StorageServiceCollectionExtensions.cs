using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using QualaNor.BlobStorage;
using QualaNor.BlobStorage.File;
using QualaNor.TableStorage;
using QualaNor.TableStorage.File;

namespace QualaNor.Mvc.Startup;

/// <summary>
/// Registers the table storage and the blob storage chosen by the TypeName of their options: the
/// class name (or full name) of a storage class of this application. Without a TypeName the file
/// storages are used.
/// </summary>
public static class StorageServiceCollectionExtensions
{
    public static IServiceCollection AddConfiguredStorage(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddSingleton<ITableStorage>(sp =>
        {
            var options = sp.GetRequiredService<IOptions<TableStorageOptions>>().Value;
            // Connection string names (such as the one AzureStorage is made with) are looked up in
            // ConnectionStrings, falling back to the connection string of the options.
            TableStorageConnectionString.ConnectionStringNameResolver = name => configuration.GetConnectionString(name) ?? options.ConnectionString;
            var type = FindStorageType(typeof(TableStorageBase), options.TypeName, typeof(FileStorage));
            return (ITableStorage)ActivatorUtilities.CreateInstance(sp, type);
        });

        services.AddSingleton<IBlobStorage>(sp =>
        {
            var options = sp.GetRequiredService<IOptions<BlobStorageOptions>>().Value;
            var type = FindStorageType(typeof(IBlobStorage), options.TypeName, typeof(FileBlobStorage));
            return (IBlobStorage)ActivatorUtilities.CreateInstance(sp, type);
        });

        return services;
    }

    internal static Type FindStorageType(Type storageType, string typeName, Type defaultType)
    {
        if (string.IsNullOrWhiteSpace(typeName))
        {
            return defaultType;
        }

        return typeof(StorageServiceCollectionExtensions).Assembly.GetTypes()
            .Where(m => m.IsClass && !m.IsAbstract && storageType.IsAssignableFrom(m))
            .FirstOrDefault(m => string.Equals(m.Name, typeName, StringComparison.OrdinalIgnoreCase) || string.Equals(m.FullName, typeName, StringComparison.OrdinalIgnoreCase))
            ?? throw new InvalidOperationException($"There is no storage named '{typeName}'.");
    }
}
