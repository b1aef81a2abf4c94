/*
 * Keeps a JSON record of how far the moving of data from one table storage to another has got,
 * stored as a file under the configured table storage path. GetMigrationStatus first tries to load
 * that file. If the file is absent or cannot be read, it builds a fresh status from the database,
 * with every sensor of a telemetry-capable type and every outbound endpoint marked incomplete, and
 * writes that status out before returning it. Callers update the returned object and pass it back
 * to Save, which rewrites the whole file.
 */
using Sylenix.Logging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Extensions;
using QualaNor.Core.TableStorageMigration.Status;
using QualaNor.SensorTypes;
using QualaNor.TableStorage;
using System.Text.Json;

namespace QualaNor.Core.TableStorageMigration;

public class MigrationStatusManager
{
    private readonly string statusFilePath;
    private readonly IServiceScopeFactory serviceScopeFactory;
    private readonly ISensorTypeAccessor sensorTypeAccessor;

    private static ILogger log => LogHelper.GetLogger<MigrationStatusManager>();
    
    public MigrationStatusManager(
        IServiceScopeFactory serviceScopeFactory,
        ISensorTypeAccessor sensorTypeAccessor,
        IOptions<TableStorageOptions> tableStorageOptionsAccessor)
    {
        this.serviceScopeFactory = serviceScopeFactory;
        this.sensorTypeAccessor = sensorTypeAccessor;
        // The file name is fixed, so each storage path has exactly one status file.
        statusFilePath = Path.Combine(tableStorageOptionsAccessor.Value.Path, "TableStorageMigrationStatus.json");
    }
    
    public async Task<SystemMigrationStatus> GetMigrationStatus(ITableStorage source, ITableStorage target)
    {
        // A file that exists but fails to read or parse also gives null here, so the status is
        // rebuilt and the file overwritten.
        var migrationStatus = await TryRead().ConfigureAwait(false);
        if (migrationStatus is not null)
        {
            return migrationStatus;
        }
        // Source and target are only used to record their type names, so a file already on disk is
        // returned even if it names other storage types.
        migrationStatus = BuildMigrationStatus(source, target);
        await Save(migrationStatus).ConfigureAwait(false);
        return migrationStatus;
    }
    public async Task Save(SystemMigrationStatus migrationStatus)
    {
        string json = JsonSerializer.Serialize(migrationStatus, JSON_SERIALIZER_OPTIONS);
        // WriteAllTextAsync replaces any existing file rather than appending to it.
        await File.WriteAllTextAsync(statusFilePath, json).ConfigureAwait(false);
    }
    
    private SystemMigrationStatus BuildMigrationStatus(ITableStorage source, ITableStorage target)
    {
        // The scope and its CoreDbContext are disposed when this method returns, which is after
        // every query below has been fully enumerated.
        using var scope = serviceScopeFactory.CreateAuthScope(AuthContext.FullSystemAccess);
        var dbContext = scope.ServiceProvider.GetRequiredService<CoreDbContext>();
        
        var sensorMigrationStatuses = new List<SensorMigrationStatus>();
        var telemetrySensorTypes = sensorTypeAccessor.SensorTypes.Where(m => m.IsTelemetrySupported);
        foreach (var sensorType in telemetrySensorTypes)
        {
            // ToArray runs the query at once, one database query per telemetry sensor type; a type
            // with no sensors adds no entries.
            var sensorIds = dbContext.Sensors.Where(m => m.AssetTypeId == sensorType.ID).Select(m => m.ID).ToArray();
            foreach (var sensorId in sensorIds)
            {
                var sensorMigrationStatus = new SensorMigrationStatus()
                {
                   SensorId = sensorId,
                   SensorTypeId = sensorType.ID,
                   IsComplete = false
                };
                sensorMigrationStatuses.Add(sensorMigrationStatus);
            }
        }
        var outboundEndpointMigrationStatuses = new List<OutboundEndpointMigrationStatus>();
        // Each endpoint gets a single entry, independent of sensor types.
        foreach (var outboundEndpoint in dbContext.OutboundEndpoints)
        {
            var outboundEndpointMigrationStatus = new OutboundEndpointMigrationStatus()
            {
                OutboundEndpointId = outboundEndpoint.ID,
                IsComplete = false
            };
            outboundEndpointMigrationStatuses.Add(outboundEndpointMigrationStatus);
        }
        
        
        var sourceType = source.GetType();
        var targetType = target.GetType();
        var status = new SystemMigrationStatus
        {
            IsComplete = false,
            SourceTableStorageName = sourceType.FullName ?? sourceType.Name,
            TargetTableStorageName = targetType.FullName ?? targetType.Name,
            SensorMigrationStatuses = sensorMigrationStatuses.ToArray(),
            OutboundEndpointMigrationStatuses = outboundEndpointMigrationStatuses.ToArray(),
            LogsMigrationStatus = new LogsMigrationStatus()
        };
        return status;
    }


    private async Task<SystemMigrationStatus?> TryRead()
    {
        // A missing file gives null, which makes the caller build and save a new status.
        if (!File.Exists(statusFilePath))
        {
            return null;
        }
        
        try
        {
            var json = await File.ReadAllTextAsync(statusFilePath).ConfigureAwait(false);
            // Deserialize also returns null if the file holds a JSON null literal, which the
            // caller treats like a missing file.
            var status = JsonSerializer.Deserialize<SystemMigrationStatus>(json);
            return status;
        }
        catch (Exception e)
        {
            // The exception is logged and not rethrown; returning null makes GetMigrationStatus
            // rebuild the status.
            log.Error(m => m("An error occurred while reading the migration status file: {0}", statusFilePath), e);
            return null;
        }
    }
    /// <summary>
    /// Indenting only affects output written by Save; TryRead deserializes with the default
    /// options.
    /// </summary>
    private static readonly JsonSerializerOptions JSON_SERIALIZER_OPTIONS = new()
    {
        WriteIndented = true
    };
}
