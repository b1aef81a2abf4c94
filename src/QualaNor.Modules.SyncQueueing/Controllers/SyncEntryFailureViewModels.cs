/*
 * Defines two JavaScript view models, one for the entry failure list row and one for its overview,
 * each wrapping a single SyncEntryFailure.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.SyncQueueing.Controllers;

[JSViewModel]
public class SyncEntryFailureIndexRowViewModel
{
    public SyncEntryFailure SyncEntryFailure { get; set; } = null!;
}

[JSViewModel]
public class SyncEntryFailureOverviewViewModel
{
    public SyncEntryFailure SyncEntryFailure { get; set; } = null!;
}
