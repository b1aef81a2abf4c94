/*
 * Health states for a media server, numbered by order: OK 0, Offline 1, Unauthorized 2,
 * InvalidResponse 3 and UnknownApiError 4. Because OK is 0, it is also what an unset field of this
 * type reads as.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels;

public enum MediaServerStatus
{
    [Display(nameof(MediaServerStatus_OK), typeof(LocalizedText))]
    OK,

    [Display(nameof(MediaServerStatus_Offline), typeof(LocalizedText))]
    Offline,

    [Display(nameof(MediaServerStatus_Unauthorized), typeof(LocalizedText))]
    Unauthorized,

    [Display(nameof(MediaServerStatus_InvalidResponse), typeof(LocalizedText))]
    InvalidResponse,

    [Display(nameof(MediaServerStatus_UnknownApiError), typeof(LocalizedText))]
    UnknownApiError,
}
