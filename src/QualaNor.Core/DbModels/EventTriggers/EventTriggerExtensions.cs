/*
 * Narrows triggers to those matching a sensor's type and scope, and loads what evaluation needs.
 */
using QualaNor.Core.DbModels.Abstract;
using Microsoft.EntityFrameworkCore;

namespace QualaNor.Core.DbModels.EventTriggers;
public static class EventTriggerExtensions
{
	/// <summary>
	/// Scope precedence: an explicit sensor list wins, then facility, then customer. A trigger with
	/// none of these applies to every sensor of the type.
	/// </summary>
	public static IEnumerable<EventTrigger> ForSensor(this IQueryable<EventTrigger> source, Sensor sensor) =>
		source
			.Where(m => m.SensorTypeId == sensor.AssetTypeId)
			.Where(m =>
				m.Sensors.Any() ? m.Sensors.Select(s => s.ID).Contains(sensor.ID) :
				m.FacilityId != null ? m.FacilityId == sensor.FacilityId :
				m.CustomerId != null ? m.CustomerId == sensor.CustomerId :
				true)
			.Include(m => m.SensorType)
			.Include(m => ((ThresholdEventTrigger)m).EventTriggerCriteria)
			.AsEnumerable();
}
