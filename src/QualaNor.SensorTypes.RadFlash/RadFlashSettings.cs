/*
 * RadFlash device settings: the gamma dosemeter settings plus a dose profile interval in seconds.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.RadFlash.Strings;

namespace QualaNor.SensorTypes.RadFlash
{
	[JSViewModel]
	public class RadFlashSettings : GammaDosemeterSettings
	{
		public RadFlashSettings()
		{
			// Default of 60 seconds; the nullable type still allows clearing it to null.
			DoseProfileIntervalSeconds = 60;
		}

		[Order(-1)]
		[Units("s")]
		[Display(nameof(LocalizedText.RadFlashSettings_DoseProfileIntervalSeconds), typeof(RadFlash.Strings.LocalizedText))]
		public uint? DoseProfileIntervalSeconds { get; set; }
	}
}
