/*
 * Turns a portal upload into a Measurement: GetSerialAndSensorType reads the device identity from
 * the HTTP request headers, and GetMeasurementFromRequestBody maps the body's readings onto an
 * Adr1500Measurement, stamped with a UTC time and GPS position decoded from the body header. The
 * class keeps no state, and the logger is looked up on each use.
 */
using Sylenix.Linq;
using Sylenix.Logging;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using QualaNor.Providers.SensorPortal.Models;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Adr1500;
using QualaNor.SensorTypes.Models;
using System;
using System.Globalization;
using System.Linq;

namespace QualaNor.Providers.SensorPortal
{
    internal static class PortalConverters
    {
        private static ILogger log => LogHelper.GetLogger(typeof(PortalConverters));

        public static Measurement GetMeasurementFromRequestBody(PortalRequestBody requestBody, SensorType sensorType)
        {
            var p = requestBody.Measurement;
            Measurement measurement = null;

            // Only the Adr1500 measurement type is mapped here. Convert.ToDecimal rounds each
            // float to about seven significant digits, so 0.1f becomes 0.1 rather than
            // 0.100000001490116. NaN is handled separately because Convert.ToDecimal throws
            // OverflowException on it.
            if (sensorType.MeasurementType == typeof(Adr1500Measurement))
            {
                measurement = new Adr1500Measurement()
                {
                    Concentration = float.IsNaN(p.Concentration) ? double.NaN : (double)Convert.ToDecimal(p.Concentration),
                    ScatteringCoefficient = 0,
                    RelativeHumidity = float.IsNaN(p.RelativeHumidity) ? double.NaN : (double)Convert.ToDecimal(p.RelativeHumidity),
                    Pressure = float.IsNaN(p.Pressure) ? double.NaN : (double)Convert.ToDecimal(p.Pressure),
                    FlowRate = float.IsNaN(p.FlowRate) ? double.NaN : (double)Convert.ToDecimal(p.FlowRate),
                    BatteryVoltage = float.IsNaN(p.BatteryVoltage) ? double.NaN : (double)Convert.ToDecimal(p.BatteryVoltage),
                    Temperature = float.IsNaN(p.Temperature) ? double.NaN : (double)Convert.ToDecimal(p.Temperature),
                    CalibrationFactor = float.IsNaN(p.SettingCalFactor) ? double.NaN : (double)Convert.ToDecimal(p.SettingCalFactor),
                    PumpVoltage = float.IsNaN(p.PumpVoltage) ? double.NaN : (double)Convert.ToDecimal(p.PumpVoltage),
                };
            }

            measurement.Timestamp = GetDateTimeFromBodyHeader(requestBody.Header);
            measurement.Location = GetLocationFromBodyHeader(requestBody.Header);

            return measurement;
        }

        public static void GetSerialAndSensorType(IHeaderDictionary headers, out string serialNo, out SensorType sensorType)
        {
            if (headers == null)
            {
                throw new ArgumentNullException(nameof(headers), "Unable to get serial number and sensor type from a null header dictionary.");
            }

            try
            {
                serialNo = headers["N"].FirstOrDefault() ?? $"{headers["I"].First()}:{headers["P"].First()}";
                // Only the first comma-separated field of S is the model id. A failed parse leaves
                // 0, which reaches the unsupported branch, and a missing S header makes Split
                // throw.
                int.TryParse(headers["S"].FirstOrDefault().Split(',').FirstOrDefault(), out int detectorModelId);

                if (detectorModelId == 7150)
                {
                    sensorType = new Adr1500SensorType().SensorTypes.FirstOrDefault();
                }
                else
                {
                    throw new NotSupportedException($"Sensor type {detectorModelId} is not supported");
                }
            }
            catch (Exception)
            {
                // All headers are logged as key:value before the exception is rethrown unchanged.
                log.Warn(m => m("Unable to get serial number and sensor type from the following headers: [ {0} ]",
                    headers.Select(header => $"{header.Key}:{header.Value}").StringJoin(", ")));
                throw;
            }
        }

        private static DateTime GetDateTimeFromBodyHeader(PortalBodyHeader header)
        {
            // Date and Time are each zero-padded to six digits and read as day-month-year and
            // hour-minute-second, so a Time of 93015 becomes 09:30:15. A failed parse leaves
            // default(DateTime) for the check below.
            DateTime.TryParseExact(
                $"{header.Date:000000}{header.Time:000000}", "ddMMyyHHmmss",
                CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out DateTime timestamp);

            if (header.Status < 2 || timestamp < PortalConstants.MinSupportedDateTime)
            {
                // GPS hasn't gotten a location yet, so UTC time is invalid. Fall back to date and time of device.
                timestamp = DateTime.UtcNow;
            }
            else
            {
                // The parsed value is marked as UTC without shifting the clock.
                timestamp = DateTime.SpecifyKind(timestamp, DateTimeKind.Utc);
            }

            return timestamp;
        }

        private static GpsLocation GetLocationFromBodyHeader(PortalBodyHeader header)
        {
            GpsLocation location = null;
            // Each tail's decimal text loses its first character and the rest become the fraction
            // digits, so a tail of 15123 yields 5123.
            string latStr = $"{header.LatTail}".Substring(1);
            string longStr = $"{header.LongTail}".Substring(1);

            // The low 15 bits of each lead form the whole part, giving strings such as 4807.5123;
            // the sign comes from a high bit tested below.
            if (double.TryParse($"{header.LatLead & 0x7FFF}.{latStr}", NumberStyles.Any, CultureInfo.InvariantCulture, out double lat) &&
                double.TryParse($"{header.LongLead & 0x07FFF}.{longStr}", NumberStyles.Any, CultureInfo.InvariantCulture, out double lon))
            {
                // Values are in degrees-and-minutes form: 4807.5123 gives 48 degrees plus 7.5123 /
                // 60, about 48.1252.
                lat = FromDegreesAndMinutes(lat);
                lon = FromDegreesAndMinutes(lon);

                if ((header.LatLead & (1 << 15)) > 0)
                {
                    lat = -lat;
                }
                if ((header.LongLead & (1 << 31)) > 0)
                {
                    lon = -lon;
                }

                // Coordinates outside the configured range give a null location rather than an
                // error.
                if (lat >= PortalConstants.MinLatitude && lat <= PortalConstants.MaxLatitude &&
                    lon >= PortalConstants.MinLongitude && lon <= PortalConstants.MaxLongitude)
                {
                    location = new GpsLocation(lat, lon);
                }
            }

            return location;
        }

        private static double FromDegreesAndMinutes(double d)
        {
            double intPart = Math.Floor(d / 100);
            double fracPart = (d - intPart * 100) / 60;

            return fracPart + intPart;
        }
    }
}
