/*
 * Builds OTLP exporter settings for traces, metrics and logs, and publishes process memory, thread
 * and handle gauges on a dedicated meter. Each public Configure*Exporter method passes its signal
 * path to ConfigureExporter. ConfigureExporter resolves the protocol first, then the endpoint from
 * it, then the headers. In dashboard mode the endpoint targets the dashboard's OTLP HTTP port and
 * requests carry an x-otlp-api-key header; otherwise the configured endpoint is used. A generated
 * API key is kept in a static field so later exporters reuse it.
 */
namespace QualaNor.Diagnostics;

using System.Diagnostics;
using System.Diagnostics.Metrics;
using System.Security.Cryptography;
using OpenTelemetry.Exporter;

public static class AspireDashboardTelemetry
{
    /// <summary>
    /// This is public so the metrics pipeline can subscribe to the meter by name. The gauges below
    /// report only for listeners that enable this meter.
    /// </summary>
    public const string ProcessMeterName = "QualaNor.Mvc.Diagnostics.Process";
    private const string TracesSignalPath = "v1/traces";
    private const string MetricsSignalPath = "v1/metrics";
    private const string LogsSignalPath = "v1/logs";
    private static readonly Meter ProcessMeter = new(ProcessMeterName, "1.0.0");
    /// <summary>
    /// Each gauge callback runs when a listener collects this meter, and reads a freshly refreshed
    /// Process snapshot.
    /// </summary>
    private static readonly ObservableGauge<long> WorkingSetGauge = ProcessMeter.CreateObservableGauge(
        name: "process.working_set",
        unit: "By",
        observeValues: ObserveWorkingSet);
    private static readonly ObservableGauge<long> PrivateMemoryGauge = ProcessMeter.CreateObservableGauge(
        name: "process.private_memory",
        unit: "By",
        observeValues: ObservePrivateMemory);
    private static readonly ObservableGauge<int> ThreadCountGauge = ProcessMeter.CreateObservableGauge(
        name: "process.thread_count",
        observeValues: ObserveThreadCount);
    private static readonly ObservableGauge<int> HandleCountGauge = ProcessMeter.CreateObservableGauge(
        name: "process.handle_count",
        observeValues: ObserveHandleCount);
    /// <summary>
    /// Holds the key that ResolveOtlpApiKey generates when none is configured. It stays null until
    /// a key is first needed.
    /// </summary>
    private static string? generatedOtlpApiKey;

    public static void EnsureInitialized()
    {
    }

    public static void ConfigureTracingExporter(
        OtlpExporterOptions exporterOptions,
        AspireDashboardOptions dashboardOptions,
        TelemetryExportOptions exportOptions)
    {
        ConfigureExporter(
            exporterOptions,
            dashboardOptions,
            exportOptions,
            TracesSignalPath);
    }

    public static void ConfigureMetricsExporter(
        OtlpExporterOptions exporterOptions,
        AspireDashboardOptions dashboardOptions,
        TelemetryExportOptions exportOptions)
    {
        ConfigureExporter(
            exporterOptions,
            dashboardOptions,
            exportOptions,
            MetricsSignalPath);
    }

    public static void ConfigureLogsExporter(
        OtlpExporterOptions exporterOptions,
        AspireDashboardOptions dashboardOptions,
        TelemetryExportOptions exportOptions)
    {
        ConfigureExporter(
            exporterOptions,
            dashboardOptions,
            exportOptions,
            LogsSignalPath);
    }

    private static void ConfigureExporter(
        OtlpExporterOptions exporterOptions,
        AspireDashboardOptions dashboardOptions,
        TelemetryExportOptions exportOptions,
        string signalPath)
    {
        // The protocol is resolved before the endpoint because only HttpProtobuf endpoints get the
        // signal path appended.
        OtlpExportProtocol protocol = ResolveProtocol(exportOptions);
        exporterOptions.Endpoint = ResolveEndpoint(dashboardOptions, exportOptions, signalPath, protocol);
        exporterOptions.Protocol = protocol;
        exporterOptions.Headers = ResolveHeaders(dashboardOptions, exportOptions);
    }

    /// <summary>
    /// A configured OtlpApiKey wins. Otherwise the cached generated key is returned, and only when
    /// none exists yet are 32 random bytes drawn and Base64-encoded into a 44-character key.
    /// </summary>
    public static string ResolveOtlpApiKey(AspireDashboardOptions options)
    {
        if (!string.IsNullOrWhiteSpace(options.OtlpApiKey))
        {
            return options.OtlpApiKey;
        }

        if (!string.IsNullOrWhiteSpace(generatedOtlpApiKey))
        {
            return generatedOtlpApiKey;
        }

        byte[] buffer = RandomNumberGenerator.GetBytes(32);
        generatedOtlpApiKey = Convert.ToBase64String(buffer);
        return generatedOtlpApiKey;
    }

    private static Uri ResolveEndpoint(
        AspireDashboardOptions dashboardOptions,
        TelemetryExportOptions exportOptions,
        string signalPath,
        OtlpExportProtocol protocol)
    {
        if (exportOptions.UseAspireDashboardEndpoint)
        {
            return new Uri($"http://{dashboardOptions.BindAddress}:{dashboardOptions.OtlpHttpPort}/{signalPath}");
        }

        if (string.IsNullOrWhiteSpace(exportOptions.Endpoint))
        {
            // Outside dashboard mode an endpoint is required. This exception surfaces when the
            // exporter options are configured.
            throw new InvalidOperationException("TelemetryExport:Endpoint must be configured when UseAspireDashboardEndpoint is false.");
        }

        string endpoint = exportOptions.Endpoint.Trim().TrimEnd('/');
        if (protocol == OtlpExportProtocol.HttpProtobuf)
        {
            return endpoint.EndsWith(signalPath, StringComparison.OrdinalIgnoreCase)
                ? new Uri(endpoint, UriKind.Absolute)
                : new Uri($"{endpoint}/{signalPath}", UriKind.Absolute);
        }

        // gRPC endpoints are used as given, without a signal path.
        return new Uri(endpoint, UriKind.Absolute);
    }

    /// <summary>
    /// Only the text "Grpc", compared case-insensitively, selects gRPC. Null, empty or any other
    /// value falls back to HttpProtobuf.
    /// </summary>
    private static OtlpExportProtocol ResolveProtocol(TelemetryExportOptions exportOptions)
        => string.Equals(exportOptions.Protocol, nameof(OtlpExportProtocol.Grpc), StringComparison.OrdinalIgnoreCase)
            ? OtlpExportProtocol.Grpc
            : OtlpExportProtocol.HttpProtobuf;

    private static string? ResolveHeaders(
        AspireDashboardOptions dashboardOptions,
        TelemetryExportOptions exportOptions)
    {
        // Explicit headers replace the generated API key header entirely, even in dashboard mode.
        if (!string.IsNullOrWhiteSpace(exportOptions.Headers))
        {
            return exportOptions.Headers;
        }

        // Outside dashboard mode, with no headers configured, no header string is set.
        return exportOptions.UseAspireDashboardEndpoint
            ? $"x-otlp-api-key={ResolveOtlpApiKey(dashboardOptions)}"
            : null;
    }

    private static IEnumerable<Measurement<long>> ObserveWorkingSet()
    {
        using Process process = Process.GetCurrentProcess();
        // Refresh discards cached process data so each collection reports current values.
        process.Refresh();
        yield return new Measurement<long>(process.WorkingSet64);
    }

    private static IEnumerable<Measurement<long>> ObservePrivateMemory()
    {
        using Process process = Process.GetCurrentProcess();
        process.Refresh();
        yield return new Measurement<long>(process.PrivateMemorySize64);
    }

    private static IEnumerable<Measurement<int>> ObserveThreadCount()
    {
        using Process process = Process.GetCurrentProcess();
        process.Refresh();
        yield return new Measurement<int>(process.Threads.Count);
    }

    private static IEnumerable<Measurement<int>> ObserveHandleCount()
    {
        using Process process = Process.GetCurrentProcess();
        process.Refresh();
        yield return new Measurement<int>(process.HandleCount);
    }
}
