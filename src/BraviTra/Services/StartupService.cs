/*
 * Sets up Serilog for the app. The static constructor works out the log folder and file name from
 * the package information, creates the folder, and builds two level switches starting at
 * Information. ConfigureLogging() points LogHelper's per-key loggers at Serilog and installs a new
 * global logger built from the shared rules plus the file sink from CreateLogger. SetLogLevel
 * moves both switches at runtime, and Serilog loggers read a switch on each event, so existing
 * loggers follow the new level without being rebuilt. Subclasses register platform dependencies
 * and may override the sink setup.
 */
using System;
using System.IO;
using Autofac;
using Sylenix.Logging;
using Sylenix.Logging.Serilog.Enrichers;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Extensions;
using BraviTra.ViewModels;
using QualaNor.Client.Shared;
using QualaNor.Client.Shared.Interfaces;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Templates;
using Serilog.Templates.Themes;
using Xamarin.Essentials;
using Xamarin.Forms;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using BraviTra.Core;

namespace BraviTra.Services;

public abstract class StartupService
{
    /// <summary>
    /// Runs once, before any static member is first read, so the package-information service must
    /// already be resolvable through DependencyService at that moment.
    /// </summary>
    static StartupService()
    {
        var packageInformation = DependencyService.Get<IPackageInformationService>();
        // Characters not allowed in a path are replaced with underscores so the display name can
        // serve as a folder name.
        var folderAppName = packageInformation.DisplayName.ReplaceInvalidPathChars("_");

        LOG_DIRECTORY_PATH = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            folderAppName,
            "Logs");

        // A machine-wide folder under common application data; it is only exposed as a value, and
        // nothing here creates it or writes to it.
        SELF_HOSTED_LOG_DIRECTORY_PATH = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "QualaNor",
            "Logs");

        var logFileName = $"{packageInformation.Name}.log".ReplaceInvalidFileNameChars("_");
        LOG_FILE_PATH = Path.Combine(LOG_DIRECTORY_PATH, logFileName);

        var logDir = Path.GetDirectoryName(LOG_FILE_PATH);
        // Created up front so the file sink finds its folder; if the directory part is blank, this
        // step is skipped.
        if (!String.IsNullOrWhiteSpace(logDir) && !Directory.Exists(logDir))
            Directory.CreateDirectory(logDir);

        // Both switches start at Information until SetLogLevel changes them.
        LOGGING_LEVEL_SWITCH = new LoggingLevelSwitch(LogEventLevel.Information);
        NO_DEBUG_LOGGING_LEVEL_SWITCH = new LoggingLevelSwitch(LogEventLevel.Information);
    }

    public void ConfigureLogging()
    {
        // Each key gets a Serilog logger tagged with the key as its source context, wrapped as a
        // Microsoft ILogger. Log.ForContext binds to whatever global logger exists when the
        // adapter runs.
        LogHelper.Adapter = key =>
        {
            return Serilog.Log.ForContext(Constants.SourceContextPropertyName,
                key, destructureObjects: false).ToILogger();
        };

        var loggerConfig = ConfigureLogging(new LoggerConfiguration());
        Serilog.Log.Logger = CreateLogger(loggerConfig);
    }

    /// <summary>
    /// Used both as the per-file size cap in megabytes and as the number of rolled files kept.
    /// </summary>
    const int LOG_FILE_SIZE_LIMIT_MB = 10;

    private static readonly string LOG_FILE_PATH;
    public static readonly string LOG_DIRECTORY_PATH;
    public static readonly string SELF_HOSTED_LOG_DIRECTORY_PATH;

    /// <summary>
    /// The general switch governs most sources, the listed client, frame-controller and SignalR
    /// sources follow the second switch, and System and Microsoft are fixed at Warning. Serilog
    /// applies the most specific matching prefix, so the Microsoft.AspNetCore entries win over the
    /// Microsoft one.
    /// </summary>
    public static LoggerConfiguration ConfigureLogging(LoggerConfiguration loggerConfig)
    {
        loggerConfig
            .MinimumLevel.ControlledBy(LOGGING_LEVEL_SWITCH)
            .MinimumLevel.Override(typeof(SensorInterfaceClient2).FullName, NO_DEBUG_LOGGING_LEVEL_SWITCH)
            .MinimumLevel.Override("Sylenix.EpdReader.Controllers.FrameController", NO_DEBUG_LOGGING_LEVEL_SWITCH)
            .MinimumLevel.Override("Microsoft.AspNetCore.SignalR", NO_DEBUG_LOGGING_LEVEL_SWITCH)
            .MinimumLevel.Override("Microsoft.AspNetCore.Http.Connections.Client", NO_DEBUG_LOGGING_LEVEL_SWITCH)
            .MinimumLevel.Override("System", LogEventLevel.Warning)
            .MinimumLevel.Override("Microsoft", LogEventLevel.Warning)
            .Enrich.FromLogContext()
            .Enrich.With(new ThreadIdEnricher());

        return loggerConfig;
    }
    public static readonly LoggingLevelSwitch LOGGING_LEVEL_SWITCH;
    public static readonly LoggingLevelSwitch NO_DEBUG_LOGGING_LEVEL_SWITCH;
    /// <summary>
    /// Debug lowers only the main switch and keeps the noisy sources at Information; any other
    /// level goes to both. For example, Debug gives main=Debug and noisy=Information, while Warning
    /// gives Warning on both. The level is also stored in AppState.
    /// </summary>
    public static void SetLogLevel(LogLevel logLevel)
    {
        LOGGING_LEVEL_SWITCH.MinimumLevel = logLevel.ToLogEventLevel();
        if (logLevel == LogLevel.Debug)
            NO_DEBUG_LOGGING_LEVEL_SWITCH.MinimumLevel = LogEventLevel.Information;
        else
            NO_DEBUG_LOGGING_LEVEL_SWITCH.MinimumLevel = logLevel.ToLogEventLevel();

        AppState.Instance.LogLevel = logLevel;
    }

    public abstract void RegisterPlatformSpecificDependencies(ContainerBuilder builder);

    protected virtual Logger CreateLogger(LoggerConfiguration loggerConfig)
    {
        var template = new ExpressionTemplate(
            "{@t:yyyy-MM-dd HH:mm:ss.fff} [{@p['ThreadId']:000}] [{@l}] {@p['SourceContext']} - {@m}\n{@x}");

        // 10 * 1024 * 1024 = 10,485,760 bytes per file.
        long size = LOG_FILE_SIZE_LIMIT_MB * 1024 * 1024;

        // Buffered writes are flushed every 5 seconds. The file never rolls on time, only when it
        // reaches the size cap, and at most 10 files are kept.
        loggerConfig.WriteTo.File(
            template,
            LOG_FILE_PATH,
            fileSizeLimitBytes: size,
            buffered: true,
            flushToDiskInterval: TimeSpan.FromSeconds(5),
            rollOnFileSizeLimit: true,
            rollingInterval: RollingInterval.Infinite,
            retainedFileCountLimit: LOG_FILE_SIZE_LIMIT_MB);

        var logger = loggerConfig.CreateLogger();

        return logger;
    }
}
