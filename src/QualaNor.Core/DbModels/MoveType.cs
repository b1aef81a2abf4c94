using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels;

/// <summary>
/// The enum itself also has a label, so it can show as a field caption as well as per value.
/// </summary>
[Display(nameof(MoveType), typeof(LocalizedText))]
public enum MoveType
{
    [Display(nameof(MoveType_Any), typeof(LocalizedText))]
    Any,

    [Display(nameof(MoveType_Issue), typeof(LocalizedText))]
    Issue,

    [Display(nameof(MoveType_Return), typeof(LocalizedText))]
    Return,

    [Display(nameof(MoveType_Transfer), typeof(LocalizedText))]
    Transfer,

    // The values below come after the first four so that stored values keep their meaning.

    /// <summary>A move for repair; it accompanies an issue and does not count as the asset's last issue or return.</summary>
    [Display(nameof(MoveType_Repair), typeof(LocalizedText))]
    Repair,

    /// <summary>A move of unirradiated dosemeters; it takes the records of its source batch along.</summary>
    [Display(nameof(MoveType_Unirradiated), typeof(LocalizedText))]
    Unirradiated,

    /// <summary>An internal move between zones, e.g. an asset returned into another zone than its current one, or new assets saved with a zone, placing them there.</summary>
    [Display(nameof(MoveType_Internal), typeof(LocalizedText))]
    Internal,

    /// <summary>An asset missing internally; no move the program makes is of this type.</summary>
    [Display(nameof(MoveType_InternallyMissing), typeof(LocalizedText))]
    InternallyMissing
}
