/*
 * Bounds for dose threshold, dose-rate threshold and dose-profile interval values; the interval
 * maximum 65535 equals ushort.MaxValue.
 */
namespace Sylenix.ElectronicDosemeter.RadFlash.Internal;

public static class RadFlashThresholdLimits
{
	public const int MINIMUM_HP10_DOSETHRESHOLD = 1;
	public const int MAXIMUM_HP10_DOSETHRESHOLD = 10000000;
	public const double MINIMUM_HP10_DOSERATETHRESHOLD = 0.1;
	public const int MAXIMUM_HP10_DOSERATETHRESHOLD = 1000000;
	public const int MINIMUM_DOSEPROFILEINTERVAL = 1;
	public const int MAXIMUM_DOSEPROFILEINTERVAL = 65535;
}
