using Sylenix.CS.Attributes;
using QualaNor.Mvc.Controllers.Abstractions;
using QualaNor.SensorTypes;

namespace QualaNor.Mvc.Controllers;

/// <summary>
/// Row shape for the sensor type list, exposed to the client script.
/// </summary>
[JSViewModel]
public class SensorTypeRowViewModel : AssetTypeRowViewModel<SensorType>
{
}
