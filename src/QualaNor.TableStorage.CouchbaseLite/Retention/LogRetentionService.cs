using System.IO.Abstractions;
using Microsoft.Extensions.Options;
using QualaNor.TableStorage.CouchbaseLite.Retention.Abstractions;
using QualaNor.TableStorage.Retention;

namespace QualaNor.TableStorage.CouchbaseLite.Retention;

/// <summary>
/// Background service that deletes old log buckets (databases) based on retention days configured in <see cref="TableStorageOptions.LogRetention"/>.
/// Removes entire bucket folders that are older than <see cref="RetentionOptions.RetentionDays"/>.
/// </summary>
public class LogRetentionService : RetentionService
{
    /// <inheritdoc />
    public LogRetentionService(IOptions<TableStorageOptions> tableStorageOptionsAccessor, IFileSystem fileSystem) 
        : base(tableStorageOptionsAccessor, fileSystem)
    {
    }

    /// <inheritdoc />
    protected override RetentionOptions GetRetentionOptions(TableStorageOptions tableStorageOptions)
    {
        // Log buckets take their RetentionDays from the LogRetention section only.
        return tableStorageOptions.LogRetention;
    }

    /// <inheritdoc />
    protected override IEnumerable<string> GetDirectoryPaths(string directoryPath)
    {
        return GetLogDirectoryPaths(directoryPath);
    }

    /// <summary>
    /// Builds the directory list to check for the Log storage.
    /// <para>
    /// Example output:
    /// {BaseDirectoryPath}/Log
    /// </para>
    /// </summary>
    /// <param name="baseDirectoryPath">The base directory path.</param>
    public static string[] GetLogDirectoryPaths(string baseDirectoryPath)
    {
        // Only the single folder named after LogMessage.HandlerInfo.Name under the base path is
        // returned, so retention scans just the log buckets; the method is static so other code
        // can build the same path without a service instance.
        var logDirectoryPath = Path.Combine(baseDirectoryPath, LogMessage.HandlerInfo.Name);
        return [logDirectoryPath];
    }
}
