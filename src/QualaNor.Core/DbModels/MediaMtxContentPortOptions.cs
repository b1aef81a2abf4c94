/*
 * The member values are the numbers themselves, WebRTC 8889 and HLS 8888, so casting to int gives
 * them directly.
 */
using Sylenix.CS.Attributes;

using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels;

public enum MediaMtxContentPortOptions
{
    [Display("MediaMtxContentPortOptions_WebRTC", typeof(LocalizedText))]
    WebRTC = 8889,

    [Display("MediaMtxContentPortOptions_HLS", typeof(LocalizedText))]
    HLS = 8888
}
