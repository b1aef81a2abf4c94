/*
 * Fixes the generic change entry group to host change entries without adding members.
 */
using QualaNor.Core;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Messages;

namespace QualaNor.Modules.SyncQueueing.Client
{
public class HostChangeEntryGroup : ChangeEntryGroup<HostChangeEntry>
{}
}
