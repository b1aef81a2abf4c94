/*
 * Lists the WAM500 device variants; Undefined comes first, so it is the default, and is the only
 * one with localized display text.
 */
using Sylenix.CS.Attributes;
using LText = QualaNor.SensorTypes.Wam500.Resources.LocalizedText;

namespace QualaNor.SensorTypes.Wam500
{
    public enum Wam500DeviceType
    {
        [Display("Wam500DeviceType_Undefined", typeof(LText))]
        Undefined,
        [Display("WAM D")]
        WamD,
        [Display("WAM P")]
        WamP,
        [Display("WAM E")]
        WamE,
    }
}
