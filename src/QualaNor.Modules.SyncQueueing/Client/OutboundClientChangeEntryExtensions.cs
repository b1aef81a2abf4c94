/*
 * Turns a queue of outbound client or host change entries into one group per entity id, each
 * holding that entity's newest key, its lowest and highest change numbers and all of its entries.
 * The two public overloads fix the group and entry types and pass them to one private generic
 * method, so both kinds of queue are grouped by the same query. The result stays a deferred query
 * that runs only when enumerated.
 */
using System.Linq;
using System.Linq.Expressions;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Client;

namespace QualaNor.Modules.SyncQueueing.Client
{
    public static class OutboundClientChangeEntryExtensions
    {
        public static IQueryable<ClientChangeEntryGroup> GroupByEntityId(
            this IQueryable<OutboundClientChangeEntry> queue)
        {
            return queue.GroupByEntityId<ClientChangeEntryGroup, OutboundClientChangeEntry>();
        }
        
        public static IQueryable<HostChangeEntryGroup> GroupByEntityId(
            this IQueryable<HostChangeEntry> queue)
        {
            return queue.GroupByEntityId<HostChangeEntryGroup, HostChangeEntry>();
        }

        /// <summary>
        /// The new() constraint on the group type lets the projection build each group with an
        /// object initializer.
        /// </summary>
        private static IQueryable<TChangeEntryGroup> GroupByEntityId<TChangeEntryGroup, TSyncChangeEntryBase>(
            this IQueryable<TSyncChangeEntryBase> queue)
            where TChangeEntryGroup : ChangeEntryGroup<TSyncChangeEntryBase>, new()
            where TSyncChangeEntryBase : SyncChangeEntryBase, new()
        {
            // For entries with ChangeNo 3, 7 and 5, the group gets MinChangeNo 3, MaxChangeNo 7
            // and the EntityKey of entry 7; groups from GroupBy are never empty, so FirstOrDefault
            // always finds an entry.
            return queue
                .GroupBy(m => m.EntityId)
                .Select(group => new TChangeEntryGroup
                {
                    EntityId = group.Key,
                    EntityKey = group.OrderByDescending(e => e.ChangeNo).Select(e => e.EntityKey).FirstOrDefault(),
                    MinChangeNo = group.OrderBy(e => e.ChangeNo).Select(e => e.ChangeNo).FirstOrDefault(),
                    MaxChangeNo = group.OrderByDescending(e => e.ChangeNo).Select(e => e.ChangeNo).FirstOrDefault(),
                    Changes = group.ToArray(),
                });
        }
    }
}
