/*
 * Runs the dashboard supervisor as a child process when the AspireDashboard settings enable it.
 * StartAsync passes the options to the child as environment variables (supervisor settings,
 * dashboard URLs and an OTLP API key) and launches it. StopAsync closes the child's redirected
 * input and waits, and kills the whole process tree if the stop token is cancelled first. The
 * supervisor Process is the only state the lifecycle calls share, and Dispose releases it.
 */
namespace QualaNor.Diagnostics;

using System.Diagnostics;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Sylenix.Logging;

/// <summary>
/// Starts the dashboard supervisor with the server and closes its input when the server stops,
/// which makes the supervisor stop the dashboard.
/// </summary>
public sealed class AspireDashboardHostedService : IHostedService, IDisposable
{
    private readonly AspireDashboardOptions options;
    /// <summary>
    /// Stays null when the dashboard is disabled or the start threw, and StopAsync then returns at
    /// once.
    /// </summary>
    private Process? supervisor;

    private static ILogger log => LogHelper.GetLogger<AspireDashboardHostedService>();

    public AspireDashboardHostedService(IOptions<AspireDashboardOptions> optionsAccessor)
    {
        options = optionsAccessor.Value;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        if (!options.Enabled)
            return Task.CompletedTask;

        // Standard input is redirected so StopAsync has a stream to close, and UseShellExecute
        // must be false for both redirection and a custom environment. A null SupervisorPath
        // becomes an empty file name, so Process.Start throws and the catch below logs it.
        var startInfo = new ProcessStartInfo(options.SupervisorPath ?? string.Empty)
        {
            UseShellExecute = false,
            RedirectStandardInput = true,
            CreateNoWindow = true
        };
        // The supervisor reads its own two settings; the dashboard inherits the rest.
        startInfo.Environment["ASPIRE_SUPERVISOR_DASHBOARD_PATH"] = options.DashboardPath;
        startInfo.Environment["ASPIRE_SUPERVISOR_DASHBOARD_MANAGED"] = options.DashboardManaged ? "true" : "false";
        startInfo.Environment["ASPNETCORE_URLS"] = $"http://{options.BindAddress}:{options.FrontendPort}";
        startInfo.Environment["ASPIRE_DASHBOARD_OTLP_HTTP_ENDPOINT_URL"] = $"http://{options.BindAddress}:{options.OtlpHttpPort}";
        startInfo.Environment["DASHBOARD__OTLP__AUTHMODE"] = "ApiKey";
        startInfo.Environment["DASHBOARD__OTLP__PRIMARYAPIKEY"] = AspireDashboardTelemetry.ResolveOtlpApiKey(options);

        try
        {
            supervisor = Process.Start(startInfo);
            log.Info(m => m("Started the dashboard supervisor '{0}' (pid {1}).", options.SupervisorPath, supervisor?.Id));
        }
        catch (Exception ex)
        {
            // The server runs on without a dashboard.
            log.Error(m => m("Could not start the dashboard supervisor '{0}'.", options.SupervisorPath), ex);
        }

        return Task.CompletedTask;
    }

    public async Task StopAsync(CancellationToken cancellationToken)
    {
        if (supervisor == null || supervisor.HasExited)
            return;

        supervisor.StandardInput.Close();
        try
        {
            await supervisor.WaitForExitAsync(cancellationToken).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // Killing the whole tree also ends the dashboard that the supervisor started, not just
            // the supervisor.
            supervisor.Kill(entireProcessTree: true);
        }
    }

    public void Dispose() => supervisor?.Dispose();
}
