/*
 * Fixes the generic change entry group to outbound client change entries without adding members.
 */
using QualaNor.Core;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Messages;

namespace QualaNor.Modules.SyncQueueing.Client
{
public class ClientChangeEntryGroup : ChangeEntryGroup<OutboundClientChangeEntry>
{}
}
