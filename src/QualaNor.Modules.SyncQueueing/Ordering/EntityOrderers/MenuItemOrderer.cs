/*
 * Orders menu items with non-group items before GroupMenuItem entries, since false sorts before
 * true when ascending, then by ascending ID within each group.
 */
using MR.EntityFrameworkCore.KeysetPagination;
using QualaNor.Modules.SyncQueueing.Ordering.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Ordering.EntityOrderers {
    public sealed class MenuItemOrderer 
        : EntityOrderer<MenuItem> {
        protected override KeysetPaginationBuilder<MenuItem> ConfigureKeysetPagination(KeysetPaginationBuilder<MenuItem> builder) {
            builder = builder.Ascending(x => x is GroupMenuItem);

            return base.ConfigureKeysetPagination(builder);
        }
    }
}
