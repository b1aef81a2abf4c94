/*
 * Automatic, manual or disabled device selection, each with a localized label. The values are
 * fixed explicitly at 0, 1 and 2, so reordering the members keeps their integers.
 */
using Sylenix.CS.Attributes;
using BraviTra.Core.Resources;

namespace BraviTra.Core.Models.Settings;

public enum DeviceSelectionMode
{
    [Display(nameof(LocalizedText.DeviceSelectionMode_Automatic), typeof(LocalizedText))]
    Automatic = 0,

    [Display(nameof(LocalizedText.DeviceSelectionMode_Manual), typeof(LocalizedText))]
    Manual = 1,

    [Display(nameof(LocalizedText.DeviceSelectionMode_Disabled), typeof(LocalizedText))]
    Disabled = 2,
}
