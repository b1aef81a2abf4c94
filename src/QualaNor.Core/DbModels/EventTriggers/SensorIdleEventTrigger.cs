/*
 * Trigger that fires on sensor idle measurements; it carries the idle timeout and describes the
 * event by the measurement's timestamp.
 */
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.Handlers.SensorIdle;
using QualaNor.TableStorage;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels.EventTriggers;

[JSViewModel]
public class SensorIdleEventTrigger :TelemetryEventTrigger
{
    public SensorIdleEventTrigger()
    {
    }

	public TimeSpan SensorIdleTimeout { get; set; }

	public override string GetDisplayName()
	{
		if (!string.IsNullOrEmpty(Name))
			return Name;

		return string.Format(LocalizedText.SensorIdleEventTrigger_DefaultNameFormat, SensorType.DisplayName);
	}

	public override bool? Evaluate(IStorageEntity measurement)
	{
		// Returns true for a SensorIdleMeasurement and false for anything else, never null.
		return measurement is SensorIdleMeasurement;
	}

	public override string WriteEventDescription(IStorageEntity measurement)
	{
		// Only the timestamp goes into the text; no measurement values are read.
		var description = string.Format(LocalizedText.SensorIdleEventTrigger_EventDescriptionFormat, measurement.Timestamp);
		return description;
	}
}
