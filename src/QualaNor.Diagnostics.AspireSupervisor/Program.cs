using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace QualaNor.Diagnostics.AspireSupervisor;

/// <summary>
/// Provides the application's main supervisor entry point.
/// </summary>
/// <remarks>The supervisor launches an Aspire dashboard and supervises its lifetime. It inspects environment
/// variables to locate or select the dashboard implementation, starts the dashboard process, and waits for dashboard
/// exit or parent process termination. Parent termination is detected when standard input reaches end of stream.
/// If the parent terminates, the dashboard process is terminated. This class cannot be instantiated.</remarks>
internal static class Program
{
    private const string DashboardPathVariable = "ASPIRE_SUPERVISOR_DASHBOARD_PATH";
    private const string DashboardManagedVariable = "ASPIRE_SUPERVISOR_DASHBOARD_MANAGED";

    private static async Task<int> Main()
    {
        string? dashboardPath = Environment.GetEnvironmentVariable(DashboardPathVariable);
        if (string.IsNullOrWhiteSpace(dashboardPath))
        {
            Console.Error.WriteLine($"The {DashboardPathVariable} environment variable is required.");
            // Exit code 2 means missing configuration and 3 means the dashboard failed to start,
            // so the host can tell these apart from dashboard exit codes.
            return 2;
        }

        // Only a case-insensitive "true" selects the managed dashboard; any other value or no
        // value runs the path directly.
        bool managedDashboard = string.Equals(
            Environment.GetEnvironmentVariable(DashboardManagedVariable),
            "true",
            StringComparison.OrdinalIgnoreCase);

        var startInfo = new ProcessStartInfo
        {
            FileName = managedDashboard ? "dotnet" : dashboardPath,
            Arguments = managedDashboard ? $"\"{dashboardPath}\"" : string.Empty,
            WorkingDirectory = Path.GetDirectoryName(dashboardPath) ?? AppContext.BaseDirectory,
            UseShellExecute = false,
            CreateNoWindow = true
        };
        // The child inherits this process's environment, so the supervisor's own settings are
        // removed before the dashboard starts.
        startInfo.Environment.Remove(DashboardPathVariable);
        startInfo.Environment.Remove(DashboardManagedVariable);

        Process? started = null;
        try
        {
            started = Process.Start(startInfo);
        }
        catch (System.ComponentModel.Win32Exception)
        {
            // A path that cannot be run throws here instead of giving no process.
        }

        using Process? dashboard = started;
        if (dashboard is null)
        {
            Console.Error.WriteLine($"Could not start the Aspire dashboard at '{dashboardPath}'.");
            return 3;
        }

        using Stream parentLifetimePipe = Console.OpenStandardInput();
        Task dashboardExit = dashboard.WaitForExitAsync();
        Task parentExit = WaitForParentExitAsync(parentLifetimePipe);

        Task observedExit = await Task.WhenAny(dashboardExit, parentExit).ConfigureAwait(false);
        if (observedExit == parentExit)
        {
            // Parent exit wins over dashboard exit here, so the whole dashboard tree is stopped
            // and the supervisor reports success regardless of how the dashboard ends.
            await TerminateDashboardAsync(dashboard).ConfigureAwait(false);
            return 0;
        }

        return dashboard.ExitCode;
    }

    private static async Task WaitForParentExitAsync(Stream parentLifetimePipe)
    {
        byte[] buffer = new byte[1];
        int bytesRead;
        do
        {
            // A zero-byte read means end of stream, which happens only when the host closes its
            // end of standard input; any bytes the host writes are read and ignored.
            bytesRead = await parentLifetimePipe.ReadAsync(buffer.AsMemory(0, 1))
                .ConfigureAwait(false);
        } while (bytesRead != 0);
    }

    /// <summary>Terminates the observed process.</summary>
    private static async Task TerminateDashboardAsync(Process dashboard)
    {
        try
        {
            if (!dashboard.HasExited)
            {
                dashboard.Kill(entireProcessTree: true);
            }
        }
        catch (InvalidOperationException)
        {
        }
        catch (NotSupportedException)
        {
            // Where killing the whole tree is not supported, only the dashboard process itself is
            // stopped.
            try
            {
                if (!dashboard.HasExited)
                {
                    dashboard.Kill();
                }
            }
            catch (InvalidOperationException)
            {
            }
        }

        try
        {
            // Waiting lets the dashboard finish exiting before the supervisor returns.
            await dashboard.WaitForExitAsync().ConfigureAwait(false);
        }
        catch (InvalidOperationException)
        {
        }
    }
}
