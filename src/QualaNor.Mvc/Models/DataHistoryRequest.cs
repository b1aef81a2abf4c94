using Sylenix.CS.Attributes;

namespace QualaNor.Mvc.Models;

/// <summary>
/// Names sensors (by ID, or by serial number and sensor type) and a time range; ConnectionId is
/// the SignalR connection that subscriptions are made for.
/// </summary>
[JSViewModel]
public class DataHistoryRequest
{
    public string ConnectionId { get; set; }

    public Guid[] SensorIds { get; set; }

    public string SensorTypeName { get; set; }

    public string[] SerialNos { get; set; }

    public DateTime FromDate { get; set; }

    public DateTime? ToDate { get; set; }

    public int? MaxResults { get; set; }
}
