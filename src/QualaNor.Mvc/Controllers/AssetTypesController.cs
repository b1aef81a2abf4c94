/*
 * Binds the generic AssetTypesController base to AssetType and AssetTypeIndexFilter and passes the
 * license helper through to it. The DbSet and GetOption overrides give the base its source and
 * option labels. The paged endpoint forwards to the base's generic GetFilteredAssetTypes with
 * AssetTypeRowViewModel as the row type. A relationship endpoint finds the asset types linked to
 * one routine test definition.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Authentication;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Mvc.Controllers.Abstractions;
using QualaNor.Mvc.Models.Filters;
using QualaNor.SensorTypes;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Mvc.Controllers
{
    public class AssetTypesController : Abstractions.AssetTypesController<AssetType, AssetTypeIndexFilter>
    {
        public AssetTypesController(CoreDbContext dbContext, ILicenseHelper licenseHelper) : base(dbContext, licenseHelper)
        {
        }

        protected override IQueryable<AssetType> DbSet => db.AssetTypes;

        protected override Select2Option GetOption(AssetType item)
        {
            // Options are labelled with DisplayName, not Name.
            return new Select2Option
            {
                id = item.ID,
                text = item.DisplayName
            };
        }

        [HttpPost]
        public Task<ApiResponse<PagingResponse<AssetTypeRowViewModel>>> GetFilteredAssetTypes(PagingRequest<AssetType, AssetTypeIndexFilter> request, CancellationToken cancellationToken)
        {
            // Returns the base task directly without awaiting it, with the row type closed over
            // AssetTypeRowViewModel.
            return GetFilteredAssetTypes<AssetTypeRowViewModel>(request, cancellationToken);
        }

        [HttpPost]
        public ApiResponse GetAssetTypesForEntity(Sylenix.Observable.Models.ApiObservableGetter<System.Guid> getter)
        {
            // EntityId is compared with RoutineTestDefinitionId, so the caller passes a routine
            // test definition ID and gets its asset type relationships back.
            return (ApiResponse)ApiResponseBuilder.Create(() =>
                getter.GetResponseAndSubscribe(db, m => m.AssetTypeRoutineTestDefinitionRelationships, m => m.RoutineTestDefinitionId == getter.EntityId));
        }
    }
}
