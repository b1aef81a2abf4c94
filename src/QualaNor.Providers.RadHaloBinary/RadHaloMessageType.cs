/*
 * Lists the message kinds with fixed numeric codes 0 to 3, with Unknown as 0. Each member's
 * Display attribute names a resource key in LocalizedText for its localized label.
 */
using Sylenix.CS.Attributes;
using QualaNor.Providers.RadHaloBinary.Resources;

namespace QualaNor.Providers.RadHaloBinary;
internal enum RadHaloMessageType
{
    [Display("RadHaloMessageType_Unknown", typeof(LocalizedText))]
    Unknown = 0,

    [Display("RadHaloMessageType_IsotopeId", typeof(LocalizedText))]
    IsotopeId = 1,

    [Display("RadHaloMessageType_DoseRate", typeof(LocalizedText))]
    DoseRate = 2,

    [Display("RadHaloMessageType_StateOfHealth", typeof(LocalizedText))]
    StateOfHealth = 3
}
