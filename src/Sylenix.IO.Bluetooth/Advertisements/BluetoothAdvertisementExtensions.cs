/*
 * Maps an advertisement to the sensor type that describes its measurements. The sensor types are
 * looked up once, in static fields, when the class is first used, so every call returns the same
 * shared instances. TruDose devices are further split by serial number.
 */
using System.Text.RegularExpressions;

using Sylenix.IO.Bluetooth.Advertisements.RadFlash;

using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Neutron;
using QualaNor.SensorTypes.RadEye;
using QualaNor.SensorTypes.RadFlash;

namespace Sylenix.IO.Bluetooth.Advertisements;

public static class BluetoothAdvertisementExtensions
{
   /// <summary>
   /// Single throws if the EPD sensor type list has no entry, or more than one, whose measurement
   /// type is EpdMeasurement; that exception surfaces when the class is first used.
   /// </summary>
   private static readonly SensorType EPD_SENSOR_TYPE = new EpdSensorType().SensorTypes
                                                                           .Single(m => m.MeasurementType == typeof(EpdMeasurement 
                                                                                                                   ));
   private static readonly SensorType NEUTRONEPD_SENSOR_TYPE = new NeutronEpdSensorType().SensorTypes
                                                                                         .Single(m => m.MeasurementType == typeof(NeutronEpdMeasurement 
                                                                                                                                 ));
   private static readonly SensorType RADFLASH_SENSOR_TYPE = new RadFlashSensorType().SensorTypes[0];
   private static readonly SensorType RADEYE_SENSOR_TYPE   = new RadEyeSensorType().SensorTypes[0];
   /// <summary>
   /// Matches any serial number whose first character is 7.
   /// </summary>
   private static readonly Regex      NEUTRON_EPD_SERIALNO_REGEX = new("^7"
                                                                      , RegexOptions.Compiled);

   public static SensorType GetSensorType(this BluetoothAdvertisement advertisement)
   {
      switch (advertisement.BluetoothDeviceType)
      {
         case BluetoothDeviceType.None:
            throw new InvalidOperationException($"Unable to get the sensor type of a Bluetooth device with type '{advertisement.BluetoothDeviceType}'.");

         case BluetoothDeviceType.TruDose:
            // A TruDose serial such as "71234" yields the neutron EPD type, while "51234" yields
            // the plain EPD type.
            return NEUTRON_EPD_SERIALNO_REGEX.IsMatch(advertisement.SerialNumber) ? NEUTRONEPD_SENSOR_TYPE : EPD_SENSOR_TYPE;

         case BluetoothDeviceType.RadEye:
            return RADEYE_SENSOR_TYPE;

         case BluetoothDeviceType.RadFlash:
            return RADFLASH_SENSOR_TYPE;

         default:
            throw new NotSupportedException($"Getting the sensor type of a Bluetooth device with type '{advertisement.BluetoothDeviceType}' is not supported.");
      }
   }
}
