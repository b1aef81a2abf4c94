/*
 * Registers RadFlash as a sensor type with one SensorType entry: a fixed GUID, its name and
 * display name, and RadFlashMeasurement as its measurement type. The attributes link
 * RadFlashResult and RadFlashSettings.
 */
using QualaNor.SensorTypes.Attributes;

namespace QualaNor.SensorTypes.RadFlash
{
	[ResultsType(typeof(RadFlashResult))]
	[SettingsType(typeof(RadFlashSettings))]
	public class RadFlashSensorType : SensorTypeRegistration
	{
		private readonly SensorType[] sensorTypes;
		public override SensorType[] SensorTypes => sensorTypes;

		public RadFlashSensorType()
		{
			// The array is built once per instance, so SensorTypes returns the same array on every
			// call.
			sensorTypes = new[]
			              {
				              new SensorType
				              {
					              ID = new System.Guid(
						              "5599ba96-65f6-4fd7-bb52-11f75a541e03"),
					              Name = "RadFlash",
					              DisplayName = "RadFlash",
                                  MeasurementType = typeof(RadFlashMeasurement),
					              Type = typeof(RadFlashSensorType),
				              }
			              };
		}
	}
}
