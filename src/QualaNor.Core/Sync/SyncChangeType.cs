/*
 * The kind of change an ISyncEntry records: New 0, Modify 1 or Delete 2, each with a localized
 * label.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.Sync;
public enum SyncChangeType
{
    [Display(nameof(SyncChangeType_New), typeof(LocalizedText))]
    New,

    [Display(nameof(SyncChangeType_Modify), typeof(LocalizedText))]
    Modify,

    [Display(nameof(SyncChangeType_Delete), typeof(LocalizedText))]
    Delete
}
