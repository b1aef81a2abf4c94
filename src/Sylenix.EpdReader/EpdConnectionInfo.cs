/*
 * Describes a reader connection to a dosemeter of fixed make, storing the serial number as decimal
 * text and picking the sensor type from that text when the object is constructed.
 */
using Sylenix.ElectronicDosemeter;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Neutron;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Sylenix.EpdReader
{
    public class EpdConnectionInfo : IDosemeterConnectionInfo
    {
        /// <summary>
        /// Single throws unless exactly one sensor type measures EpdMeasurement, and that failure
        /// would surface as a type-initialization error on first use of this class.
        /// </summary>
        private static readonly SensorType EPD_SENSOR_TYPE = new EpdSensorType().SensorTypes
            .Single(m => m.MeasurementType == typeof(EpdMeasurement));

        private static readonly SensorType NEUTRONEPD_SENSOR_TYPE = new NeutronEpdSensorType().SensorTypes
            .Single(m => m.MeasurementType == typeof(NeutronEpdMeasurement));

        private static readonly Regex NEUTRON_EPD_SERIALNO_REGEX = new Regex("^7", RegexOptions.Compiled);

        public Guid ReaderId { get; }

        public string SerialNo { get; }

        public SensorType SensorType { get; }

        public DosemeterMake Make => DosemeterMake.Canberra;

        public EpdGeneration EpdGeneration { get; }

        public string DeviceType => Make.ToString() + " " + EpdGeneration.ToString();

        public EpdConnectionInfo(Guid readerId, uint serialNo, EpdGeneration epdGeneration)
        {
            ReaderId = readerId;
            SerialNo = serialNo.ToString();
            EpdGeneration = epdGeneration;
            // Only the first digit decides: serial 7123 becomes "7123", matches ^7 and gets the
            // neutron type, while 1723 gets the standard type.
            SensorType = NEUTRON_EPD_SERIALNO_REGEX.IsMatch(SerialNo) ? NEUTRONEPD_SENSOR_TYPE : EPD_SENSOR_TYPE;
        }
    }
}
