/*
 * Specializes the generic asset type controller for CustomAssetType. It adds a read of the custom
 * field definitions that belong to one asset type. During updates it copies SupportsGroupedIssue
 * before handing off to the base update. It also exposes filtered paging that returns
 * CustomAssetTypeRowViewModel rows.
 */
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Modules.Paging;
using Sylenix.CS.Universal.Classes;
using QualaNor.SensorTypes;
using QualaNor.Mvc.Models.Filters;
using System.Threading;
using System.Threading.Tasks;
using QualaNor.Mvc.Controllers.Abstractions;
using Sylenix.Mvc.Builders;
using QualaNor.Core.Extensions;
using Sylenix.Observable.Models;
using System.Linq.Expressions;
using QualaNor.SensorTypes.CustomFields.Abstractions;
using QualaNor.Core.Authentication;

namespace QualaNor.Mvc.Controllers;

public class CustomAssetTypesController : AssetTypesController<CustomAssetType, CustomAssetTypeIndexFilter>
{
    public CustomAssetTypesController(CoreDbContext dbContext, ILicenseHelper licenseHelper) : base(dbContext, licenseHelper)
    {
    }

    [HttpPost]
    public ApiResponse GetFieldDefinitions(ApiObservableGetter getter)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // Only definitions whose AssetTypeId equals the getter's EntityId are returned, and
            // the getter is subscribed to that query.
            var response = getter.GetResponseAndSubscribe<CoreDbContext, CustomFieldDefinition>(db, m => m.CustomFieldDefinitions, m => m.AssetTypeId == getter.EntityId);

            return response;
        });
    }

    protected override void UpdateEntity(CustomAssetType dbEntity, CustomAssetType viewModel)
    {
        // This field is copied first, and then the base update handles the fields it covers.
        dbEntity.SupportsGroupedIssue = viewModel.SupportsGroupedIssue;

        base.UpdateEntity(dbEntity, viewModel);
    }

    [HttpPost]
    public Task<ApiResponse<PagingResponse<CustomAssetTypeRowViewModel>>> GetFilteredAssetTypes(PagingRequest<CustomAssetType, CustomAssetTypeIndexFilter> request, CancellationToken cancellationToken)
    {
        // Fixes the row type to CustomAssetTypeRowViewModel for the generic paging helper.
        return GetFilteredAssetTypes<CustomAssetTypeRowViewModel>(request, cancellationToken);
    }
}
