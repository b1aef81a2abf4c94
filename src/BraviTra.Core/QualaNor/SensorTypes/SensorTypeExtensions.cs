/*
 * Extensions on SensorType that list the displayable measurements and test Bluetooth issue/return
 * support. Support is checked against a fixed set built once from the sensor types of a
 * RadFlashSensorType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.Classes;
using QualaNor.SensorTypes.RadFlash;
using Sylenix.Reflection;

namespace QualaNor.SensorTypes
{
    public static class SensorTypeExtensions
    {
        /// <summary>
        /// Built by the static initializer from a single RadFlashSensorType instance; membership is
        /// later tested by ID, not by reference.
        /// </summary>
        private static readonly IReadOnlyCollection<SensorType> BLUETOOTH_ISSUERETURN_SUPPORTED_SENSORTYPES = new RadFlashSensorType[]
        {
            new()
        }.SelectMany(m => m.SensorTypes).ToArray();

        /// <summary>
        /// Only double-typed properties are kept, ordered by GetOrder; a null sensorType or null
        /// MeasurementProperties yields null, not an empty sequence.
        /// </summary>
        public static IOrderedEnumerable<MeasurementPropertyInfo> GetDisplayableMeasurements(this SensorType sensorType) => sensorType
            ?.MeasurementProperties
            ?.Where(m => m.PropertyInfo.PropertyType == typeof(double))
            ?.OrderBy(m => m.PropertyInfo.GetOrder());
        
        public static bool IsBluetoothIssueReturnSupported(this SensorType sensorType)
        {
            if (sensorType == null) throw new ArgumentNullException(nameof(sensorType));
            return BLUETOOTH_ISSUERETURN_SUPPORTED_SENSORTYPES.Select(m => m.ID).Contains(sensorType.ID);
        }
    }
}
