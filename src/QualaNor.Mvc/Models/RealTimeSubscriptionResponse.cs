using QualaNor.TableStorage;

namespace QualaNor.Mvc.Models;

/// <summary>
/// One sensor's real-time subscription and the measurements stored since the requested date.
/// </summary>
public class RealTimeSubscriptionResponse
{
    public Guid SensorId { get; set; }

    public string SubscriptionId { get; set; }

    public IStorageEntity[] Items { get; set; }
}
