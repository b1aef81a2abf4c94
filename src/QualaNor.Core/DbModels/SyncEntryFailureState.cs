/*
 * State of a failed sync entry: Unresolved (0, the default for unset values) or Resolved (1), each
 * with localized display text.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels;
public enum SyncEntryFailureState
{
    [Display(nameof(SyncEntryFailureState_Unresolved), typeof(LocalizedText))]
    Unresolved,

    [Display(nameof(SyncEntryFailureState_Resolved), typeof(LocalizedText))]
    Resolved,
}
