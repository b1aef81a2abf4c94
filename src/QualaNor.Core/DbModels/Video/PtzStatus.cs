/*
 * PTZ link states with fixed numbers: Unknown 0, OK 1, ConnectionFailure 2, AuthenticationFailure
 * 3 and NotSupported 4. Unknown is the default, and the partly qualified Resources.LocalizedText
 * resolves through the enclosing QualaNor.Core namespace.
 */
using Sylenix.CS.Attributes;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels.Video;
public enum PtzStatus
{
    [Display(nameof(PtzStatus_Unknown), typeof(Resources.LocalizedText))]
    Unknown = 0,

    [Display(nameof(PtzStatus_OK), typeof(Resources.LocalizedText))]
    OK = 1,

    [Display(nameof(PtzStatus_ConnectionFailure), typeof(Resources.LocalizedText))]
    ConnectionFailure = 2,

    [Display(nameof(PtzStatus_AuthenticationFailure), typeof(Resources.LocalizedText))]
    AuthenticationFailure = 3,

    [Display(nameof(PtzStatus_NotSupported), typeof(Resources.LocalizedText))]
    NotSupported = 4,
}
