/*
 * Stream path states with explicit numbers from Unknown 0 to ServerOffline 8, so reordering the
 * members keeps each value. Because Unknown is 0, it is what an unset field reads as. The
 * attributes write Resources.LocalizedText, which resolves to QualaNor.Core.Resources from this
 * namespace, while the static import supplies the nameof keys.
 */
using Sylenix.CS.Attributes;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels.Video;
public enum PathStatus
{
    [Display(nameof(PathStatus_Unknown), typeof(Resources.LocalizedText))]
    Unknown = 0,

    [Display(nameof(PathStatus_OK), typeof(Resources.LocalizedText))]
    OK = 1,

    [Display(nameof(PathStatus_Missing), typeof(Resources.LocalizedText))]
    Missing = 2,

    [Display(nameof(PathStatus_NoSource), typeof(Resources.LocalizedText))]
    NoSource = 3,

    [Display(nameof(PathStatus_NotReady), typeof(Resources.LocalizedText))]
    NotReady = 4,

    [Display(nameof(PathStatus_NoTracks), typeof(Resources.LocalizedText))]
    NoTracks = 5,

    [Display(nameof(PathStatus_PacketLoss), typeof(Resources.LocalizedText))]
    PacketLoss = 6,

    [Display(nameof(PathStatus_PeerConnectionFailure), typeof(Resources.LocalizedText))]
    PeerConnectionFailure = 7,

    [Display(nameof(PathStatus_ServerOffline), typeof(Resources.LocalizedText))]
    ServerOffline = 8
}
