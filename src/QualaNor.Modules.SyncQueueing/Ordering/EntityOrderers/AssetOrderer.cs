using MR.EntityFrameworkCore.KeysetPagination;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Modules.SyncQueueing.Ordering.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Ordering.EntityOrderers {
    /// <summary>
    /// Orders assets without a probe ahead of assets with one, then by ID, so a probe (itself an
    /// asset) is paged before the assets that reference it.
    /// </summary>
    public sealed class AssetOrderer 
        : EntityOrderer<Asset> {
        protected override KeysetPaginationBuilder<Asset> ConfigureKeysetPagination(KeysetPaginationBuilder<Asset> builder) {
            builder = builder.Ascending(m => m.ProbeId != null);

            return base.ConfigureKeysetPagination(builder);
        }
    }
}
