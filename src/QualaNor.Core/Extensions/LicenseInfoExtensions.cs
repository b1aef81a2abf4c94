using System;
using System.Linq;
using QualaNor.Core.Authentication;
using QualaNor.SensorTypes;

namespace QualaNor.Core.Extensions
{
    /// <summary>
    /// Answers licensing questions about a LicenseInfo: whether any sensors are allowed, whether a
    /// given sensor type is allowed, and whether the license is invalid or past its expiry.
    /// </summary>
    public static class LicenseInfoExtensions
    {
        public static bool AnyLicensedSensors(this LicenseInfo license)
        {
            // A null LimitToSensorTypes means no limit and returns true; an empty list returns
            // false.
            return license.LimitToSensorTypes?.Any() ?? true;
        }

        public static bool IsSensorTypeLicensed(this LicenseInfo license, SensorType sensorType)
        {
            // Wraps the type in a one-element array so the filtering rule in
            // ExcludeUnlicensedSensorTypes decides the answer.
            return (new[] { sensorType }).ExcludeUnlicensedSensorTypes(license).Contains(sensorType);
        }

        public static bool IsExpired(this LicenseInfo license)
        {
            // ToUniversalTime treats an Expires value of Unspecified kind as local time before
            // comparing.
            return license.Expires.ToUniversalTime() < DateTime.UtcNow;
        }

        public static bool IsLicenseInvalidOrExpired(this LicenseInfo license)
        {
            return !license.IsValid || license.IsExpired();
        }
    }
}
