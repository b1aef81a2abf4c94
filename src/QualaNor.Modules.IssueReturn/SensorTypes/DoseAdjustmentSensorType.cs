using System;
using QualaNor.Core.DbModels;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Attributes;

namespace QualaNor.Modules.IssueReturn.SensorTypes;

/// <summary>
/// Pseudo sensor type for tracking dose adjustments made by admins and not by actual sensors.
/// </summary>
[ResultsType(typeof(DoseAdjustmentResult))]
public class DoseAdjustmentSensorType : SensorTypeRegistration
{
    private readonly SensorType[] sensorTypes;

    public DoseAdjustmentSensorType()
    {
        this.sensorTypes =
        [
            new()
            {
                // This ID identifies the pseudo sensor type, so changing it breaks the link to
                // sensor types that are already stored.
                ID = new Guid("6F32CD16-02B1-4914-90CB-AFD38C4826E6"),
                Name = "DoseAdjustment",
                Type = typeof(DoseAdjustmentSensorType),
            }
        ];
    }

    public override SensorType[] SensorTypes => this.sensorTypes;
}
