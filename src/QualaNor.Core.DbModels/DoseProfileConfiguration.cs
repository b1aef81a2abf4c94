/*
 * Three options, Never, Always and OnDoseAlarm, with fixed numeric values 0 to 2, each carrying a
 * localized display name and a localized description.
 */
using Sylenix.CS.Attributes;
using DisplayAttribute = Sylenix.CS.Attributes.DisplayAttribute;
using QualaNor.Core.DbModels.Resources;

namespace QualaNor.Core.DbModels
{
    public enum DoseProfileConfiguration
    {
        /// <summary>
        /// Explicit numbers keep each member's value fixed even if members are reordered; Never is
        /// 0, the enum's default value.
        /// </summary>
        [Display(nameof(LocalizedText.DoseProfileConfiguration_Never), typeof(LocalizedText))]
        [Description(nameof(LocalizedText.DoseProfileConfiguration_Never_Description), typeof(LocalizedText))]
        Never = 0,

        [Display(nameof(LocalizedText.DoseProfileConfiguration_Always), typeof(LocalizedText))]
        [Description(nameof(LocalizedText.DoseProfileConfiguration_Always_Description), typeof(LocalizedText))]
        Always = 1,

        [Display(nameof(LocalizedText.DoseProfileConfiguration_OnDoseAlarm), typeof(LocalizedText))]
        [Description(nameof(LocalizedText.DoseProfileConfiguration_OnDoseAlarm_Description), typeof(LocalizedText))]
        OnDoseAlarm = 2
    }
}
