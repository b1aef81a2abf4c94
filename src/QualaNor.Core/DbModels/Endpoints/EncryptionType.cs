/*
 * Endpoint encryption choice: None (0, so the default), AesCfb128 (1) or AesCbc256 (2). Each
 * member carries a Display attribute keyed to LocalizedText.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels.Endpoints;

public enum EncryptionType
{
    [Display(nameof(EncryptionType_None), typeof(LocalizedText))]
    None,
    [Display(nameof(EncryptionType_AesCfb128), typeof(LocalizedText))]
    AesCfb128,
    [Display(nameof(EncryptionType_AesCbc256), typeof(LocalizedText))]
    AesCbc256,
}
