namespace QualaNor.Core.Endpoints.Logging.Recording;

/// <summary>
/// One read or write of an endpoint: its bytes and the time since the previous one.
/// </summary>
public class EndpointLogLine
{
    public ReadOrWrite ReadOrWrite { get; set; }
    public long DelayMs { get; set; }
    public byte[] Bytes { get; set; }
}
