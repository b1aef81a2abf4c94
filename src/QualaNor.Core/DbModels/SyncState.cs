/*
 * Sync run states in declaration order: Running 0, Faulted 1, Cancelled 2, Partial 3 and
 * RanToCompletion 4. Because Running is 0, an unset value reads as Running.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels;

public enum SyncState
{
    [Display(nameof(SyncState_Running), typeof(LocalizedText))]
    Running,

    [Display(nameof(SyncState_Faulted), typeof(LocalizedText))]
    Faulted,

    [Display(nameof(SyncState_Cancelled), typeof(LocalizedText))]
    Cancelled,

    [Display(nameof(SyncState_Partial), typeof(LocalizedText))]
    Partial,

    [Display(nameof(SyncState_RanToCompletion), typeof(LocalizedText))]
    RanToCompletion
}
