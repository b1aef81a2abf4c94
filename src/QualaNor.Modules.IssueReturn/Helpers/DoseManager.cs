/*
 * Reports dose support only when the license restricts sensor types to a non-empty list; a null or
 * empty list means unsupported.
 */
using QualaNor.Core.Authentication;

namespace QualaNor.Modules.IssueReturn.Helpers;

public class DoseManager(ILicenseHelper licenseHelper)
	: IDoseManager
{
	public bool IsDoseSupported()
	{
		LicenseInfo license = licenseHelper.GetLicense();

		bool isSupported = license.LimitToSensorTypes != null && license.LimitToSensorTypes.Length > 0;

		return isSupported;
	}
}
