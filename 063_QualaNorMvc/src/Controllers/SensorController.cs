using QualaNor.Core;
using QualaNor.Core.DbModels;
using Sylenix.CS.Attributes;
using QualaNor.Mvc.Abstractions;
using QualaNor.Mvc.Controllers.Abstractions;

namespace QualaNor.Mvc.Controllers
{
    /// <summary>
    /// Empty subclass closing the generic asset row model over Sensor, so the JSViewModel attribute
    /// can expose a concrete, non-generic type to scripts.
    /// </summary>
    [JSViewModel]
    public class SensorIndexRowViewModel : AssetIndexRowViewModel<Sensor>
    {
    }

    /// <summary>
    /// Adds no members; all save fields come from AssetSaveRequest&lt;Sensor&gt;.
    /// </summary>
    [JSViewModel]
    public class SensorSaveRequest : AssetSaveRequest<Sensor>
    {
    }

    [JSViewModel]
    public class SensorSaveRangeRequest : AssetSaveRangeRequest<Sensor>
    {
    }

    [JSViewModel]
    public class SensorSaveBatchRequest : AssetSaveBatchRequest<Sensor>
    {
    }
}
