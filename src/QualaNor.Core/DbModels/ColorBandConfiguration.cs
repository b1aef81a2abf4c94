/*
 * Groups color bands under a name and a unit type, and links them to sensor types through
 * ColorBandSensorTypeConfig rows; IsGradient defaults to true. Validate runs its checks in order
 * and throws on the first one that fails.
 */
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;

using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels
{
	[JSViewModel]
	public class ColorBandConfiguration : ScopeManagedEntity, IValidatableEntity
	{
		public string Name { get; set; }

		public bool IsGradient { get; set; } = true;

		public string UnitType { get; set; }

		/// <summary>
		/// Both collections start as empty lists, so the Count checks in Validate work on a new
		/// instance.
		/// </summary>
		[JsonIgnore]
		public virtual ICollection<ColorBand> ColorBands { get; set; } = new List<ColorBand>();
		[JsonIgnore]
		public virtual ICollection<ColorBandSensorTypeConfig> ColorBandSensorTypeConfigs { get; set; } = new List<ColorBandSensorTypeConfig>();

		public virtual void Validate()
		{
			if (string.IsNullOrWhiteSpace(Name))
			{
				throw new ValidationException(LocalizedText.ColorBandConfiguration_Exception_NameRequired);
			}

			if (string.IsNullOrWhiteSpace(UnitType))
			{
				throw new ValidationException(LocalizedText.ColorBandConfiguration_Exception_UnitRequired);
			}

			if (ColorBands.Count == 0)
			{
				throw new ValidationException(LocalizedText.ColorBandConfiguration_Exception_ColorBandsRequired);
			}

			if (ColorBandSensorTypeConfigs.Count == 0)
			{
				throw new ValidationException(LocalizedText.ColorBandConfiguration_Exception_MeasurementsRequired);
			}

			// Each sensor type may appear only once. Two configs with the same SensorTypeId fail
			// even if their measurement names differ.
			if (ColorBandSensorTypeConfigs.GroupBy(x => x.SensorTypeId).Any(x => x.Count() > 1))
			{
				throw new ValidationException(LocalizedText.ColorBandConfiguration_Exception_NoDuplicateSensorTypes);
			}
			
			// Thresholds are compared by exact double equality: two bands at 10.0 collide, but
			// 10.0 and 10.0000001 do not.
			if (ColorBands.GroupBy(x => x.ThresholdValue).Any(x => x.Count() > 1))
			{
				throw new ValidationException(LocalizedText.ColorBandConfiguration_Exception_ColorBandsHaveSameThresholdValue);
			}
		}
	}
}
