/*
 * Builds the path of a connection's log file under the app data directory, and creates the log
 * folder if it is missing.
 */
using Microsoft.Extensions.Configuration;
using QualaNor.Core.Options;

namespace QualaNor.Core.Endpoints.Logging.Recording;

public static class EndpointLogFilePathBuilder
{
    private const string FILE_DIRECTORY = "EndpointLogs";
    public static string CreateLogFilePath(string connectionAddress, string logStartTime, IConfiguration configuration)
    {
        var localStorageDir = StorageOptions.ResolveAppDataLocation(configuration);
        var dir = Path.Combine(localStorageDir, FILE_DIRECTORY);
        var parts = logStartTime.Split(" ");
        Directory.CreateDirectory(dir);
        // Only the text before the first space of logStartTime is kept, so a start time of "A B"
        // with address "host" gives "A-host.txt".
        var filename = parts[0] + "-" + connectionAddress + ".txt";
        var path = Path.Combine(dir, filename);

        return path;
    }
}
