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
		// A null value never equals the alarm value, so a missing flag fails
		// the check.
		bool? value = (bool?)property.GetValue(sensorResult);
		bool result = value == AlarmValue;
		return result;
	}
}
