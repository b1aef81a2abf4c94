/*
 * Endpoint authentication choice: None (0, the enum's default value) or Token (1), each with
 * localized display text.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels.Endpoints;

public enum AuthenticationType
{
    [Display(nameof(AuthenticationType_None), typeof(LocalizedText))]
    None,
    [Display(nameof(AuthenticationType_Token), typeof(LocalizedText))]
    Token
}
