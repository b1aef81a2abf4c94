/*
 * When a dose profile applies: never, always, or on a dose alarm. Each member is labelled through
 * a LocalizedText resource, and Never is 0 and so the default.
 */
using Sylenix.CS.Attributes;
using BraviTra.Core.Resources;

namespace BraviTra.Core.ViewModels.Server;

public enum DoseProfileConfiguration
{
    [Display(nameof(LocalizedText.DoseProfileConfiguration_Never), typeof(LocalizedText))]
    Never,

    [Display(nameof(LocalizedText.DoseProfileConfiguration_Always), typeof(LocalizedText))]
    Always,

    [Display(nameof(LocalizedText.DoseProfileConfiguration_OnDoseAlarm), typeof(LocalizedText))]
    OnDoseAlarm,
}
