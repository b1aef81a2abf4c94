/*
 * Lists the four sources of a passbook record; each member's label comes from the LocalizedText
 * entry named in its Display attribute.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.Classes.Enums;

/// <summary>
/// Where a passbook record came from.
/// </summary>
public enum PassbookRecordType
{
    [Display(nameof(PassbookRecordType_Passbook), typeof(LocalizedText))]
    Passbook,

    [Display(nameof(PassbookRecordType_Form), typeof(LocalizedText))]
    Form,

    [Display(nameof(PassbookRecordType_Letter), typeof(LocalizedText))]
    Letter,

    /// <summary>
    /// Other has the implicit value 3; adding a member after it keeps the existing numbers.
    /// </summary>
    [Display(nameof(PassbookRecordType_Other), typeof(LocalizedText))]
    Other
}
