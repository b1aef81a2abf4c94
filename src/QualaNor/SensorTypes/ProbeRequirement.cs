/*
 * States whether a probe is never, always or optionally required; each value carries LocalizedText
 * keys for a short label and a description.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Resources;


namespace QualaNor.SensorTypes
{
    public enum ProbeRequirement
    {
        /// <summary>
        /// Never is 0, so an unset field reads as no probe needed.
        /// </summary>
        [Display(nameof(LocalizedText.ProbeRequirement_Never), typeof(LocalizedText))]
        [Description(nameof(LocalizedText.ProbeRequirement_Never_Description), typeof(LocalizedText))]
        Never = 0,
        [Display(nameof(LocalizedText.ProbeRequirement_Always), typeof(LocalizedText))]
        [Description(nameof(LocalizedText.ProbeRequirement_Always_Description), typeof(LocalizedText))]
        Always = 1,
        [Display(nameof(LocalizedText.ProbeRequirement_Optional), typeof(LocalizedText))]
        [Description(nameof(LocalizedText.ProbeRequirement_Optional_Description), typeof(LocalizedText))]
        Optional = 2
    }
}
