/*
 * Decides whether a measurement meets an alarm-flag condition: the named property is looked up by
 * reflection on the trigger's sensor measurement type, and its boolean value is compared with
 * AlarmValue. The event description names the property and appends the values of any properties
 * marked as related to it.
 */
using System.Reflection;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Interfaces;
using QualaNor.TableStorage;
using QualaNor.SensorTypes.Attributes;
using Sylenix.Reflection;
using Sylenix.Linq;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels.EventTriggers;

[JSViewModel]
public class AlarmFlagEventTriggerCriterion : EventTriggerCriterion
{
	public AlarmFlagEventTriggerCriterion()
	{
		// Assume that by default someone wants to use the criterion to create events when the flag is set
		AlarmValue = true;
	}

	public bool AlarmValue { get; set; }

	public override bool Evaluate(IStorageEntity measurement)
	{
		PropertyInfo property = EventTrigger.SensorType.MeasurementType.GetProperty(PropertyName) ?? throw new NullReferenceException();
		// A null flag never equals AlarmValue, so a missing reading does not meet the criterion.
		bool? value = (bool?)property.GetValue(measurement);
		bool result = value == AlarmValue;
		return result;
	}

	public override string WriteEventDescription(IStorageEntity measurement)
	{
		var property = EventTrigger.SensorType.MeasurementProperties.First(m => m.Name == PropertyName);
		var propertyFocusGroup = property.PropertyInfo.GetAttributes<RelatedPropertyAttribute>();


		string focusValueNames = string.Join(", ", propertyFocusGroup.Select(m => $"{m.Property.GetDisplayName()}: {m.Property.GetValue(measurement)}"));
		// With one related property Temp at 5, this yields "<display name> ({ Temp: 5 })"; with
		// none, only the display name.
		var description = string.IsNullOrEmpty(focusValueNames) 
			? $"{property.DisplayName}" 
			: $"{property.DisplayName} ({{ {focusValueNames} }})";

		return description;
	}
}
