/*
 * Serves radioactive source types through the shared asset-type controller. It adds a lookup of a
 * type's custom field definitions and a paged listing with its own row type, and on update it
 * copies IsSealed before the base update runs.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Modules.Paging;
using QualaNor.Mvc.Controllers.Abstractions;
using QualaNor.Mvc.Models.Filters;
using QualaNor.SensorTypes.RadioactiveSource;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Mvc.Controllers
{
    public class RadioactiveSourceTypesController : AssetTypesController<RadioactiveSourceType, RadioactiveSourceTypeIndexFilter>
    {
        public RadioactiveSourceTypesController(CoreDbContext dbContext, ILicenseHelper licenseHelper) : base(dbContext, licenseHelper) {}

        /// <summary>
        /// Returns the CustomFieldDefinitions of the asset type whose ID is getter.EntityId, and
        /// subscribes the getter to them through the database context.
        /// </summary>
        [HttpPost]
        public ApiResponse GetFieldDefinitions(ApiObservableGetter getter) =>
            ApiResponseBuilder.Create(() =>
                getter.GetResponseAndSubscribe(db, m => m.CustomFieldDefinitions, m => m.AssetTypeId == getter.EntityId));

        /// <summary>
        /// Names RadioactiveSourceTypeRowViewModel as the row shape for the base method's paged,
        /// filtered query.
        /// </summary>
        [HttpPost]
        public Task<ApiResponse<PagingResponse<RadioactiveSourceTypeRowViewModel>>> GetFilteredAssetTypes(PagingRequest<RadioactiveSourceType, RadioactiveSourceTypeIndexFilter> request, CancellationToken cancellationToken) =>
            GetFilteredAssetTypes<RadioactiveSourceTypeRowViewModel>(request, cancellationToken);

        protected override void UpdateEntity(RadioactiveSourceType dbEntity, RadioactiveSourceType viewModel)
        {
            // Copies the sealed flag from the submitted model onto the tracked entity, then lets
            // the base override apply its own fields.
            dbEntity.IsSealed = viewModel.IsSealed;
            base.UpdateEntity(dbEntity, viewModel);
        }
    }
}
