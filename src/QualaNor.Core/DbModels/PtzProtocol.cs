/*
 * PTZ control protocol choice: None (0, the default) or ONVIF (1), each with localized display
 * text.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels;

public enum PtzProtocol
{
    [Display(nameof(PtzProtocol_None), typeof(LocalizedText))]
    None,
    [Display(nameof(PtzProtocol_ONVIF), typeof(LocalizedText))]
    ONVIF,
}
