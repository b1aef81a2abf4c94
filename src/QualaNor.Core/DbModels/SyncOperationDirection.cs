/*
 * Direction of a sync operation, ClientToHost (0) or HostToClient (1), each labelled through the
 * LocalizedText key of the matching name.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels;

public enum SyncOperationDirection
{
    [Display(nameof(SyncOperationDirection_ClientToHost), typeof(LocalizedText))]
    ClientToHost,
    [Display(nameof(SyncOperationDirection_HostToClient), typeof(LocalizedText))]
    HostToClient,
}
