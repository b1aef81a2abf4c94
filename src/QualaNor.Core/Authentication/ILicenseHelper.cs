/*
 * Contract for reading, replacing and comparing the current tenant's licence, and for asking which
 * sensor types it covers.
 */
using QualaNor.SensorTypes;

namespace QualaNor.Core.Authentication
{
    /// <summary>
    /// The licence of the current tenant.
    /// </summary>
    public interface ILicenseHelper
    {
        LicenseInfo GetLicense();
        /// <summary>
        /// The new licence comes back through the out parameter beside the bool result.
        /// </summary>
        bool UpdateLicense(string licenseKey, out LicenseInfo newLicense);
        bool IsDowngrade(LicenseInfo existingLicense, LicenseInfo newLicense);
        bool AnyLicensedSensors();
        bool IsSensorTypeLicensed(SensorType sensorType);
    }
}
