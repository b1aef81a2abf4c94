/*
 * Handles custom assets, a subtype read from the shared Assets table. Single saves, range saves
 * and filtered paging are delegated to the generic asset controller. SaveInBatch adds a unique
 * code and a serial number to the asset, routes it through Save, and on success echoes both values
 * back to the batch client.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using Sylenix.CS.Universal.Classes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Paging;
using QualaNor.Mvc.Models.Filters;
using QualaNor.Mvc.Controllers.Abstractions;
using QualaNor.Core.Classes;
using QualaNor.Modules.MeltaVio.Services;
using System.Linq;

namespace QualaNor.Mvc.Controllers;

public class CustomAssetsController : AssetsController<CustomAsset, CustomAssetIndexFilter>
{
    public CustomAssetsController(CoreDbContext dbContext, BatchMoveRecordManager batchMoveRecordManager, LabelPrinterManager labelPrinterManager) : base(dbContext, batchMoveRecordManager, labelPrinterManager)
    {
    }

    /// <summary>
    /// OfType narrows the shared Assets set to CustomAsset rows only.
    /// </summary>
    protected override IQueryable<CustomAsset> DbSet => db.Assets.OfType<CustomAsset>();

    [HttpPost]
    public Task<ApiResponse<PagingResponse<CustomAssetIndexRowViewModel>>> GetFilteredCustomAssets(PagingRequest<CustomAsset, CustomAssetIndexFilter> request, CancellationToken cancellationToken)
    {
        return GetFilteredAssets<CustomAssetIndexRowViewModel>(request, cancellationToken);
    }

    [HttpPost]
    public Task<ApiResponse> SaveRange(CustomAssetSaveRangeRequest request)
    {
        return SaveRange(request, true);
    }

    [HttpPost]
    public async Task<ApiResponse> SaveInBatch(CustomAssetSaveInBatchRequest request)
    {
        var result = new ApiResponse();
        try
        {
            if(request.Asset != null)
            {
                // The code is built from the asset's type, customer and facility IDs. A null Asset
                // skips this step and is passed to Save unchanged.
                var uniqueCode = GetUniqueCode(request.Asset?.AssetTypeId, request.Asset?.CustomerId, request.Asset?.FacilityId);
                request.Asset.UniqueCode = uniqueCode;
                request.Asset.SerialNo = request.SerialNo;
            }
            // Only Asset, ZoneId and LabelPrinterTemplateId carry over, because SerialNo is
            // already set on the asset.
            var saveRequest = new CustomAssetSaveRequest
            {
                Asset = request.Asset,
                ZoneId = request.ZoneId,
                LabelPrinterTemplateId = request.LabelPrinterTemplateId
            };

            var saveResult = await Save(saveRequest).ConfigureAwait(false);

            // On success the client gets the serial number and the generated code, and on failure
            // it gets only the save's message.
            if (saveResult.Successful)
            {
                result.Successful = true;
                result.Data = new
                {
                    SerialNo = request.Asset?.SerialNo,
                    UniqueCode = request.Asset?.UniqueCode
                };
            }
            else
            {
                result.Successful = false;
                result.Message = saveResult.Message;
            }
        }
        catch (Exception ex)
        {
            // Any exception from code generation or saving is recorded on the response instead of
            // propagating.
            result.OnException(ex);
        }

        return result;
    }

    [HttpPost]
    public Task<ApiResponse> Save(CustomAssetSaveRequest request)
    {
        // Exposes the base save for the concrete request type, and SaveInBatch also goes through
        // here.
        return base.Save(request);
    }
}
