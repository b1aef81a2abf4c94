/*
 * Connects the process to OpenTelemetry for an Aspire dashboard. AddAspireDashboardSupport binds
 * the AspireDashboard and TelemetryExport configuration sections, registers the dashboard hosted
 * service, names the telemetry resource, and sets up tracing and metrics pipelines. Both pipelines
 * always add their instrumentation. An OTLP exporter is attached only when TelemetryExport is
 * enabled, and AspireDashboardTelemetry supplies its endpoint, protocol and headers. The builder
 * callbacks read the two configuration sections again themselves instead of going through the
 * bound options.
 */
namespace QualaNor.Diagnostics;

using System.Diagnostics.Metrics;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using OpenTelemetry;
using OpenTelemetry.Exporter;
using OpenTelemetry.Metrics;
using OpenTelemetry.Resources;
using OpenTelemetry.Trace;
using QualaNor.Diagnostics;

public static class AspireDashboardServiceCollectionExtensions
{
    public static IServiceCollection AddAspireDashboardSupport(
        this IServiceCollection services,
        IConfiguration configuration)
    {
        IConfigurationSection section = configuration.GetSection("AspireDashboard");
        IConfigurationSection telemetrySection = configuration.GetSection("TelemetryExport");
        // These bindings serve consumers that inject IOptions. The tracing and metrics callbacks
        // below call Get on the raw sections instead.
        services.Configure<AspireDashboardOptions>(section);
        services.Configure<TelemetryExportOptions>(telemetrySection);
        // TryAddEnumerable skips the registration when this same hosted service is already
        // registered, so calling the method twice still adds one instance.
        services.TryAddEnumerable(ServiceDescriptor.Singleton<IHostedService, AspireDashboardHostedService>());
        AspireDashboardTelemetry.EnsureInitialized();

        // The host's application name becomes the OpenTelemetry service name. When it is unset or
        // blank, the AppDomain friendly name is used.
        string? applicationName = configuration.GetValue<string>(HostDefaults.ApplicationKey);
        if (string.IsNullOrWhiteSpace(applicationName))
        {
            applicationName = AppDomain.CurrentDomain.FriendlyName;
        }

        services.AddOpenTelemetry()
            .ConfigureResource(resource => ConfigureResource(resource, applicationName))
            .WithTracing(builder => ConfigureTracing(builder, section, telemetrySection))
            .WithMetrics(builder => ConfigureMetrics(builder, section, telemetrySection));

        return services;
    }
    private static void ConfigureTracing(TracerProviderBuilder builder, IConfigurationSection section, IConfigurationSection telemetrySection)
    {
        // A missing TelemetryExport section yields default options, so the Enabled check below
        // still has a value.
        TelemetryExportOptions exportOptions = telemetrySection.Get<TelemetryExportOptions>() ?? new TelemetryExportOptions();

        builder.AddAspNetCoreInstrumentation()
               .AddHttpClientInstrumentation();

        // With export disabled, ASP.NET Core and HttpClient spans are still recorded, but no
        // exporter is added to send them anywhere.
        if (!exportOptions.Enabled)
            return;

        builder.AddOtlpExporter(exporterOptions =>
        {
            // The dashboard section is read when the exporter options are configured. A missing
            // section gives default dashboard options rather than null.
            AspireDashboardTelemetry.ConfigureTracingExporter(
                exporterOptions,
                section.Get<AspireDashboardOptions>() ?? new AspireDashboardOptions(),
                exportOptions);
        });
    }

    private static void ConfigureMetrics(MeterProviderBuilder builder, IConfigurationSection section, IConfigurationSection telemetrySection)
    {
        TelemetryExportOptions exportOptions = telemetrySection.Get<TelemetryExportOptions>() ?? new TelemetryExportOptions();

        // The process meter is subscribed by name here; without it, the gauges defined in
        // AspireDashboardTelemetry would never be collected.
        builder.AddAspNetCoreInstrumentation()
               .AddHttpClientInstrumentation()
               .AddRuntimeInstrumentation()
               .AddMeter(AspireDashboardTelemetry.ProcessMeterName)
               .AddMeter("QualaNor.Diagnostics");

        if (!exportOptions.Enabled)
            return;

        builder.AddOtlpExporter((exporterOptions, metricReaderOptions) =>
        {
            AspireDashboardTelemetry.ConfigureMetricsExporter(
                exporterOptions,
                section.Get<AspireDashboardOptions>() ?? new AspireDashboardOptions(),
                exportOptions);
            // Metrics are pushed every 5000 ms, that is every five seconds.
            metricReaderOptions.PeriodicExportingMetricReaderOptions.ExportIntervalMilliseconds = 5000;
        });
    }

    /// <summary>
    /// serviceVersion is null when there is no entry assembly or its name carries no version.
    /// </summary>
    private static void ConfigureResource(ResourceBuilder resource, string applicationName)
        => resource.AddService(
            serviceName: applicationName,
            serviceVersion: System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version?.ToString());
}
