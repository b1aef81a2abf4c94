using System.Diagnostics;
using Xunit;

namespace Backend.Tests.Supervisor;

public class AspireSupervisorTests
{
    private static readonly string Supervisor = Path.Combine(AppContext.BaseDirectory, "QualaNor.Diagnostics.AspireSupervisor.dll");

    private static Process Start(string dashboardPath)
    {
        var info = new ProcessStartInfo("dotnet", $"\"{Supervisor}\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        };
        info.Environment.Remove("ASPIRE_SUPERVISOR_DASHBOARD_PATH");
        if (dashboardPath != null)
            info.Environment["ASPIRE_SUPERVISOR_DASHBOARD_PATH"] = dashboardPath;
        return Process.Start(info);
    }

    private static string ThisFolder([System.Runtime.CompilerServices.CallerFilePath] string path = null) => Path.GetDirectoryName(path);

    private static int WaitForExit(Process process)
    {
        Assert.True(process.WaitForExit(30000), "the supervisor did not end");
        return process.ExitCode;
    }

    [Fact]
    public void Without_a_dashboard_path_it_ends_with_2()
    {
        using var supervisor = Start(null);
        Assert.Equal(2, WaitForExit(supervisor));
    }

    [Fact]
    public void With_a_dashboard_that_cannot_start_it_ends_with_3()
    {
        using var supervisor = Start(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "dashboard"));
        Assert.Equal(3, WaitForExit(supervisor));
    }

    [Fact]
    public void Closing_its_input_stops_the_dashboard_and_it_ends_with_0()
    {
        string dashboard = Path.GetFullPath(Path.Combine(ThisFolder(), "../../../stubs/AspireDashboard/dashboard.sh"));
        using var supervisor = Start(dashboard);
        string firstLine = supervisor.StandardOutput.ReadLine();
        Assert.StartsWith("Aspire dashboard stand-in: running", firstLine);
        int dashboardPid = int.Parse(firstLine.Split("pid ")[1].TrimEnd(')'));

        supervisor.StandardInput.Close();

        Assert.Equal(0, WaitForExit(supervisor));
        Assert.Throws<ArgumentException>(() => Process.GetProcessById(dashboardPid));
    }
}
