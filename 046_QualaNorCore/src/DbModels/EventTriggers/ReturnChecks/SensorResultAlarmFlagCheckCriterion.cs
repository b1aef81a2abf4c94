using System.Reflection;
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes;

namespace QualaNor.Core.DbModels.EventTriggers.ReturnChecks;

[JSViewModel]
public class SensorResultAlarmFlagCheckCriterion : SensorResultCheckCriterion
{
	public SensorResultAlarmFlagCheckCriterion()
	{
		// Assume that by default someone wants to use the criterion to create events when the flag is set
		AlarmValue = true;
	}

	public bool AlarmValue { get; set; }

	public override bool Evaluate(SensorResult sensorResult)
	{
		// A name missing from the results type throws instead of returning false.
		PropertyInfo property = SensorResultCheck.SensorType.ResultsType.GetProperty(PropertyName) ?? throw new NullReferenceException();
		// The non-nullable cast throws on a null value, so a missing flag throws rather than
		// failing the check.
		bool? value = (bool)property.GetValue(sensorResult);
		bool result = value == AlarmValue;
		return result;
	}
}
