using System;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Epd.Strings;
using QualaNor.SensorTypes.Resources;


namespace QualaNor.SensorTypes.Epd.Neutron
{
	/// <summary>
	/// Registers a single neutron EPD sensor type under a fixed ID and name, tying it to its
	/// measurement, result and settings types.
	/// </summary>
	[ResultsType(typeof(NeutronEpdResult))]
	[SettingsType(typeof(NeutronEpdSettings))]
	public class NeutronEpdSensorType : SensorTypeRegistration
    {
        /// <summary>
        /// The array is built once in the constructor, and the getter returns the same array each
        /// time, so a caller who changes an element changes the registration.
        /// </summary>
        private readonly SensorType[] sensorTypes;

		public override SensorType[] SensorTypes
		{
			get { return sensorTypes; }
		}

        public NeutronEpdSensorType()
        {
            var sensorType = new SensorType
            {
                ID = new Guid("AB08DF2A-7725-41DA-95CD-03463EAF79F6"),
                Name = "NeutronEPD",
                DisplayName = "Neutron EPD",
                MeasurementType = typeof (NeutronEpdMeasurement),
                Type = typeof (NeutronEpdSensorType),
                IsAutoTrimEnabled = true
            };

			sensorTypes = new[]{ sensorType };
		}
	}
}
