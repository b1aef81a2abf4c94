/*
 * Trigger that combines its criteria with And or Or over a telemetry measurement. Evaluate and the
 * description both need EventTriggerCriteria loaded, as the ForSensor query includes it, and each
 * criterion in turn reads the trigger's sensor type. The description re-evaluates every criterion
 * and joins the texts of those that are met.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Classes.Enums;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.TableStorage;
using Sylenix.Linq;
using QualaNor.Core.Handlers.SensorIdle;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels.EventTriggers;

[JSViewModel]
public class ThresholdEventTrigger : TelemetryEventTrigger
{
	public ThresholdEventTrigger()
	{
		// Starts empty, so an unloaded collection shows as no criteria, and the checks below throw
		// instead of evaluating nothing.
		EventTriggerCriteria = [];
	}

	[JsonIgnore]
	public virtual ICollection<EventTriggerCriterion> EventTriggerCriteria { get; set; }

	[Display("ThresholdEventTrigger_LogicalOperator", typeof(LocalizedText))]
	public LogicalOperator LogicalOperator { get; set; }

	public override string GetDisplayName()
	{
		if (!string.IsNullOrEmpty(Name))
			return Name;

		return string.Format(LocalizedText.ThresholdEventTrigger_DefaultNameFormat, SensorType.DisplayName);
	}

	public override bool? Evaluate(IStorageEntity measurement)
	{
		// Stays null for idle measurements, meaning the trigger was not evaluated rather than not
		// met.
		bool? result = null;

		// Don't try evaluating against sensor idle measurement types
		if (measurement is not SensorIdleMeasurement)
		{
			// Requires an exact type match; a subclass of the measurement type is rejected.
			if (measurement.GetType() != SensorType.MeasurementType)
				throw new ArgumentException("The measurement is not of the same type as the event trigger provider's measurement type.", nameof(measurement));

			if (!EventTriggerCriteria.Any())
				throw new InvalidOperationException($"{nameof(ThresholdEventTrigger)}.{nameof(EventTriggerCriteria)} must be included before the trigger can be evaluated.");

			switch (LogicalOperator)
			{
				case LogicalOperator.And:
					// All stops at the first unmet criterion, and Any stops at the first met one.
					result = EventTriggerCriteria?.All(m => m.Evaluate(measurement));
					break;
				case LogicalOperator.Or:
					result = EventTriggerCriteria?.Any(m => m.Evaluate(measurement));
					break;
				default: throw new NotSupportedException($"Evaluating a {nameof(ThresholdEventTrigger)} with logical operator of '{Enum.GetName(typeof(LogicalOperator), LogicalOperator)}' is not supported.");
			}
		}

		return result;
	}

	public override string WriteEventDescription(IStorageEntity measurement)
    {
        return WriteEventDescription(measurement,
            (criterion) => criterion.WriteEventDescription(measurement));
    }

	internal string WriteEventDescription(IStorageEntity measurement, Func<EventTriggerCriterion, string> describeCriterion)
	{
		if (!EventTriggerCriteria.Any())
			throw new InvalidOperationException($"{nameof(ThresholdEventTrigger)}.{nameof(EventTriggerCriteria)} must be included before the event description can be written.");

		string description;
		// Deferred query: Any and Select each run Evaluate again, so criteria can be evaluated
		// more than once.
		IEnumerable<EventTriggerCriterion> metCriteria = EventTriggerCriteria.Where(m => m.Evaluate(measurement));
		if (metCriteria.Any())
		{
			IEnumerable<string> criteriaDescriptions = metCriteria.Select(describeCriterion);
			description = criteriaDescriptions.StringJoin(", ", LocalizedText.ThresholdEventTrigger_DescriptionJoinConjunction);
		}
		else
		{
			// Reached when no criterion holds, for example when an Or trigger is asked to describe
			// a measurement it did not match.
			description = LocalizedText.ThresholdEventTrigger_NoConditionsMet;
		}

		return description;
	}
}
