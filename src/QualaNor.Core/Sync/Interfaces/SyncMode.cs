/*
 * Sync mode: Periodic (0, the default) or Queued (1), each labelled from LocalizedText.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.Sync.Interfaces;
public enum SyncMode
{
    [Display(nameof(SyncMode_Periodic), typeof(LocalizedText))]
    Periodic,

    [Display(nameof(SyncMode_Queued), typeof(LocalizedText))]
    Queued
    
}
