/*
 * Declares RadEyeSettings, which adds nothing to GammaDosemeterSettings, and a BatteryType enum
 * with two localized choices.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.RadEye.Resources.Strings;
using QualaNor.SensorTypes.Units;

namespace QualaNor.SensorTypes.RadEye
{
    [JSViewModel]
    public class RadEyeSettings : GammaDosemeterSettings
    {
        public RadEyeSettings()
        {
        }
    }

    /// <summary>
    /// The members take the implicit values 0 and 1, so reordering them changes their numeric
    /// values.
    /// </summary>
    public enum BatteryType
    {
        [Display("BatteryType_Alkaline", typeof(RadEyeText))]
        Alkaline,

        [Display("BatteryType_NiMh", typeof(RadEyeText))]
        NiMh
    }
}
