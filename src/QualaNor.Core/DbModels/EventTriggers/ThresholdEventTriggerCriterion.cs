/*
 * Compares a numeric measurement property with a stored threshold and describes the comparison in
 * the user's display units. Evaluate reads the property by reflection on the trigger's sensor
 * measurement type. The description builds an access context from the trigger's customer, facility
 * and domain to pick a display unit, then converts the threshold from storage units.
 */
using System.Reflection;
using Sylenix;
using Sylenix.CS.Attributes;
using QualaNor.Core.Classes.Enums;
using Microsoft.Extensions.Logging;
using QualaNor.TableStorage;
using QualaNor.Core.Authentication;
using Sylenix.Reflection;
using QualaNor.SensorTypes.Attributes;
using Sylenix.Linq;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels.EventTriggers;

[JSViewModel]
public class ThresholdEventTriggerCriterion : EventTriggerCriterion
{
    public ThresholdEventTriggerCriterion()
    {
    }

	public ComparisonType ComparisonType { get; set; }

	public double ThresholdValue { get; set; }

	public override bool Evaluate(IStorageEntity measurement)
	{
		var metCriterion = false;
		
		var property = EventTrigger.SensorType.MeasurementType.GetProperty(PropertyName);
		// An unknown property name leaves the criterion unmet instead of throwing.
		if (property == null)
		{
			return false;
		}

		// Lifted comparisons with null are false, so a missing value never meets the criterion;
		// for example, value 12.5 with GreaterThan and threshold 10 gives true, while null gives
		// false.
		var value = (double?)property.GetValue(measurement);

		// Any ComparisonType not listed here leaves the result false.
		switch (ComparisonType)
		{
			case ComparisonType.GreaterThan:
				metCriterion = value > ThresholdValue;
				break;
			case ComparisonType.GreaterThanOrEqualTo:
				metCriterion = value >= ThresholdValue;
				break;
			case ComparisonType.LessThan:
				metCriterion = value < ThresholdValue;
				break;
			case ComparisonType.LessThanOrEqualTo:
				metCriterion = value <= ThresholdValue;
				break;
		}

		return metCriterion;
	}

	public override string WriteEventDescription(IStorageEntity measurement)
	{
		// First throws when no measurement property has this name.
		var criterionProperty = EventTrigger.SensorType.MeasurementProperties.First(m => m.Name == PropertyName);
		double? thresholdValue = (double?)criterionProperty.PropertyInfo.GetValue(measurement);

		double displayValue;
		string displayUnits;

		UnitTypeAttribute? unitTypeAttribute = criterionProperty.PropertyInfo.GetAttribute<UnitTypeAttribute>();
		if (unitTypeAttribute == null)
		{
			displayUnits = criterionProperty.PropertyInfo.GetUnits();
			// Without a unit type attribute, the stored threshold is shown unconverted.
			displayValue = this.ThresholdValue;
		}
		else
		{
			AuthContext authContext = new AuthContext($"Event Trigger: {EventTrigger.Name}")
			{
				AccessType = QualaNor.Authentication.AccessType.Company,
				CustomerId = EventTrigger.CustomerId,
				FacilityId = EventTrigger.FacilityId,
				DomainId = EventTrigger.DomainId
			};

			var displaySettings = DisplaySettings.GetDisplaySettings(authContext);
			var unit = displaySettings.GetDisplayUnit(criterionProperty.PropertyInfo);
			displayValue = unit.FromStorageUnit(this.ThresholdValue);
			displayUnits = unit.DisplayName;
		}

		// Empty units select the format that has no units placeholder.
		string stringFormat = string.IsNullOrEmpty(displayUnits) ? LocalizedText.ThresholdEventTriggerCriterion_EventDescriptionFormat_NoUnits : LocalizedText.ThresholdEventTriggerCriterion_EventDescriptionFormat;
		var description = string.Format(stringFormat, criterionProperty.DisplayName, ComparisonType.ToDisplayString(), displayValue, displayUnits);

		return description;
	}
}
