/*
 * Binds the generic asset controller to the Asset entity and its index filter. It adds a paged
 * list, unique code generation and label printing. Paging and code generation are delegated to the
 * generic base. Printing uses the injected label printer manager.
 */
using QualaNor.Core.DbModels.Abstract;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Classes;
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using QualaNor.Core.Database;
using QualaNor.Modules.MeltaVio.Services;

namespace QualaNor.Mvc.Controllers
{
    [JSViewModel]
    public class AssetIndexRowViewModel : Abstractions.AssetIndexRowViewModel<Asset>
    {
    }

    public class AssetsController : Abstractions.AssetsController<Asset, Models.Filters.AssetIndexFilter>
    {
        private readonly LabelPrinterManager labelPrinterManager;

        public AssetsController(CoreDbContext dbContext, BatchMoveRecordManager batchMoveRecordManager,
            LabelPrinterManager labelPrinterManager) : base(dbContext, batchMoveRecordManager, labelPrinterManager)
        {
            // The manager is passed to the base and also kept here because PrintLabel calls it
            // directly.
            this.labelPrinterManager = labelPrinterManager;
        }
        
        protected override IQueryable<Asset> DbSet => db.Assets;

        [HttpPost]
        public async Task<ApiResponse<Modules.Paging.PagingResponse<AssetIndexRowViewModel>>> GetFilteredAssets(Modules.Paging.PagingRequest<Asset, Models.Filters.AssetIndexFilter> request, CancellationToken cancellationToken)
        {
            // Reuses the base paging logic, supplying the concrete row model type for the results.
            return await this.GetFilteredAssets<AssetIndexRowViewModel>(request, cancellationToken);
        }

        [HttpPost]
        public ApiResponse GenerateUniqueCode(Guid? assetTypeId, Guid? customerId, Guid? facilityId)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // Any of the three IDs may be null; they go unchanged to the base GetUniqueCode.
                var uniqueCode = GetUniqueCode(assetTypeId, customerId, facilityId);
                return uniqueCode;
            });
        }

        [HttpPost]
        public async Task<ApiResponse> PrintLabel(Guid labelPrinterTemplateId, Guid id)
        {
            return await ApiResponseBuilder.Create(async () =>
            {
                var asset = DbSet.FirstOrDefault(m => m.ID == id);

                // An unknown asset id is skipped silently, so no print call is made.
                if (asset != null)
                    await labelPrinterManager.Print(labelPrinterTemplateId, asset).ConfigureAwait(false);

            });
        }
    }
}
