/*
 * Filter for the host change history; it uses only the change-type and entity-type criteria it
 * inherits.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.SyncQueueing.Resources;
using System.Linq.Expressions;

namespace QualaNor.Modules.SyncQueueing.Models.Filters;

[JSViewModel]
public class SyncHostChangeHistoryFilter : Abstractions.SyncChangeEntryBaseFilter<HostChangeEntry>
{
}
