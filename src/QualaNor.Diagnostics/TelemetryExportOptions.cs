namespace QualaNor.Diagnostics;

/// <summary>
/// The "TelemetryExport" settings: where traces and metrics are sent over OTLP.
/// </summary>
public class TelemetryExportOptions
{
    public bool Enabled { get; set; }

    /// <summary>
    /// True to send to the dashboard's OTLP/HTTP endpoint; false to send to <see cref="Endpoint"/>.
    /// </summary>
    public bool UseAspireDashboardEndpoint { get; set; } = true;

    public string? Endpoint { get; set; }

    /// <summary>
    /// "Grpc" or "HttpProtobuf".
    /// </summary>
    public string? Protocol { get; set; }

    public string? Headers { get; set; }
}
