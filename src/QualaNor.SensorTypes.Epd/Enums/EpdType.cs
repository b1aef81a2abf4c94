/*
 * Lists the device kinds, each with a label looked up in LocalizedText by its own name. The values
 * are sparse (0, 3, 4, 7, 16, 20), so casting an arbitrary short may give an unnamed value.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Epd.Strings;

namespace QualaNor.SensorTypes.Epd.Enums
{
    public enum EpdType : short
    {
        [Display(nameof(LocalizedText.Mk2BetaGamma), typeof(LocalizedText))]
        Mk2BetaGamma = 0,

        [Display(nameof(LocalizedText.Mk2Neutron), typeof(LocalizedText))]
        Mk2Neutron = 3,

        [Display(nameof(LocalizedText.TruDoseBetaGamma), typeof(LocalizedText))]
        TruDoseBetaGamma = 4,

        [Display(nameof(LocalizedText.TruDoseNeutron), typeof(LocalizedText))]
        TruDoseNeutron = 7,

        [Display(nameof(LocalizedText.Mk2Gamma), typeof(LocalizedText))]
        Mk2Gamma = 16,

        [Display(nameof(LocalizedText.TruDoseGamma), typeof(LocalizedText))]
        TruDoseGamma = 20
    }
}
