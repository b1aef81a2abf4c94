/*
 * Ties one sensor type to a color band configuration and names the measurement that the bands
 * apply to.
 */
using Newtonsoft.Json;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;

using System;

using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;

using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels
{
	[JSViewModel]
	public class ColorBandSensorTypeConfig : DbEntity, IValidatableEntity
	{
		public Guid ColorBandConfigurationId { get; set; }
		[JsonIgnore]
		public virtual ColorBandConfiguration ColorBandConfiguration { get; set; }

		public Guid SensorTypeId { get; set; }
		[JsonIgnore]
		public virtual SensorType SensorType { get; set; }

		public string MeasurementName { get; set; }

		public virtual void Validate()
		{
			// Only null or empty names are rejected here. A name made only of whitespace passes
			// this check, while the configuration's own name and unit checks use
			// IsNullOrWhiteSpace.
			if(string.IsNullOrEmpty(MeasurementName))
			{
				throw new ValidationException(LocalizedText.ColorBandSensorTypeConfig_Exception_MeasurementNameRequired);
			}
		}
	}
}
