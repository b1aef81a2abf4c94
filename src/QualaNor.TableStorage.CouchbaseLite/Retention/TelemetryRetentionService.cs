using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Abstractions;
using Microsoft.Extensions.Options;
using QualaNor.TableStorage.CouchbaseLite.Retention.Abstractions;
using QualaNor.TableStorage.Retention;

namespace QualaNor.TableStorage.CouchbaseLite.Retention;

/// <summary>
/// Retention service for telemetry file system storage that applies retention policies
/// to reclaim disk space by purging historical data based on age and size constraints.
/// </summary>
public class TelemetryRetentionService : RetentionService
{
    public TelemetryRetentionService(IOptions<TableStorageOptions> tableStorageOptionsAccessor, IFileSystem fileSystem)
    : base(tableStorageOptionsAccessor, fileSystem)
    { }

    #region RetentionService overrides

    protected override RetentionOptions GetRetentionOptions(TableStorageOptions tableStorageOptions) => tableStorageOptions.TelemetryRetention;

    /// <summary>
    /// Only top-level subdirectories count, and any folder returned by
    /// LogRetentionService.GetLogDirectoryPaths is left out so that telemetry purging never
    /// measures or deletes log folders.
    /// </summary>
    protected override IEnumerable<string> GetDirectoryPaths(string directoryPath)
    {
        // Matching ignores case, so a log folder is still excluded when its path differs from the
        // enumerated one only in letter case.
        var logDirectories = new HashSet<string>(
            LogRetentionService.GetLogDirectoryPaths(directoryPath),
            StringComparer.OrdinalIgnoreCase
        );

        IEnumerable<string> res = fileSystem.Directory.EnumerateDirectories(directoryPath, "*", SearchOption.TopDirectoryOnly)
        .Where(dir => !logDirectories.Contains(dir));

        return res;
    }

    #endregion RetentionService overrides
}
