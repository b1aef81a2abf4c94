/*
 * Registers one DMC sensor type, naming DmcResult and DmcSettings through attributes and
 * DmcMeasurement as its measurement. The array is built once per instance and returned as is by
 * SensorTypes.
 */
using System;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.Attributes;

namespace QualaNor.SensorTypes.Dmc;

[ResultsType(typeof(DmcResult))]
[SettingsType(typeof(DmcSettings))]
public class DmcSensorType : SensorTypeRegistration
{
   readonly SensorType[] sensorTypes = new[]
   {
      new SensorType
      {
         ID = new Guid("2D322FE5-6AE9-4DE3-84A6-95CA03C2CAC2"),
         Name = "DMC",
         DisplayName = "DMC",
         MeasurementType = typeof(DmcMeasurement),
         Type = typeof(DmcSensorType)
      }
   };

   public override SensorType[] SensorTypes => sensorTypes;
}
