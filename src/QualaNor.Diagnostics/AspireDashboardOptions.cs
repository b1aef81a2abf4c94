namespace QualaNor.Diagnostics;

/// <summary>
/// The "AspireDashboard" settings: whether the server starts the dashboard through the supervisor
/// program, and where the dashboard listens.
/// </summary>
public class AspireDashboardOptions
{
    public bool Enabled { get; set; }

    /// <summary>
    /// The supervisor program that starts the dashboard and stops it when the server ends.
    /// </summary>
    public string? SupervisorPath { get; set; }

    public string? DashboardPath { get; set; }

    /// <summary>
    /// True when the dashboard is a .NET assembly that the supervisor runs with "dotnet".
    /// </summary>
    public bool DashboardManaged { get; set; }

    public string BindAddress { get; set; } = "localhost";

    public string FrontendPort { get; set; } = "18888";

    public string OtlpHttpPort { get; set; } = "4318";

    public string? OtlpApiKey { get; set; }
}
