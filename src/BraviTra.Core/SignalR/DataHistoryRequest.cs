/*
 * Request body POSTed to the Sensors endpoints; only sensor IDs, dates and, for subscriptions, the
 * connection ID are set here.
 */
using System.Text.Json;
using QualaNor.TableStorage;

namespace BraviTra.Core.SignalR;

public class DataHistoryRequest {
    public DataHistoryRequest() {
    }

    public string ConnectionId { get; set; } = null!;
    public Guid[] SensorIds { get; set; } = null!;
    public string SensorTypeName { get; set; } = null!;
    public string[] SerialNos { get; set; } = null!;
    public DateTime FromDate { get; set; }
    public DateTime? ToDate { get; set; }
    public int? MaxResults { get; set; }
}
