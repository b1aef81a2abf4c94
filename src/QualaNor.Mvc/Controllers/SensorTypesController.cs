/*
 * Serves sensor types to the client through the shared asset-type controller base. It offers one
 * Select2 option per type, a filtered page whose rows get their measurement type from the sensor
 * type accessor, and a split list of active and deleted licensed types.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;
using QualaNor.Modules.IssueReturn.SensorTypes;
using QualaNor.Mvc.Controllers.Abstractions;
using QualaNor.Mvc.Models.Filters;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.SensorTypes;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Mvc.Controllers
{
    public class SensorTypesController : AssetTypesController<SensorType, SensorTypeIndexFilter>
    {
        /// <summary>
        /// Built once per process. Single() throws during type setup unless
        /// DoseAdjustmentSensorType yields exactly one sensor type.
        /// </summary>
        private static readonly SensorType DOSE_ADJUSTMENT_SENSOR_TYPE =
            new DoseAdjustmentSensorType().SensorTypes.Single();

        private readonly ISensorTypeAccessor sensorTypeAccessor;

        public SensorTypesController(
            CoreDbContext dbContext,
            ILicenseHelper licenseHelper,
            ISensorTypeAccessor sensorTypeAccessor
        )
            : base(dbContext, licenseHelper)
        {
            this.sensorTypeAccessor = sensorTypeAccessor;
        }

        protected override Select2Option GetOption(SensorType item)
        {
            return new Select2Option
            {
                id = item.ID,
                text = item.DisplayName
            };
        }

        /// <summary>
        /// Runs on each loaded page. The measurement type is looked up by name in the accessor, so
        /// a row whose name matches nothing there gets a null measurement type.
        /// </summary>
        protected override void OnAssetTypesPageLoaded<TAssetTypeRowViewModel>(
            PagingResponse<TAssetTypeRowViewModel> response
        )
        {
            foreach (SensorType at in
                     response.Items.Select(m => m.AssetType))
            {
                at.MeasurementType = sensorTypeAccessor.FindByName(at.Name)?.MeasurementType;
            }
        }

        [HttpPost]
        public ApiResponse GetSensorTypes()
        {
            return ApiResponseBuilder.Create(() =>
            {
                // Unlicensed types are dropped before the split, so neither list holds them; the
                // sequence is enumerated once for each list.
                var types = sensorTypeAccessor.SensorTypes
                    .AsEnumerable()
                    .ExcludeUnlicensedSensorTypes(licenseHelper.GetLicense());

                // Returns a pair: first the types not deleted, then the deleted ones with the dose
                // adjustment type appended at the end.
                return
                (
                    types.Where(m => !m.IsDeleted),
                    types
                        .Where(m => m.IsDeleted)
                        .Append(DOSE_ADJUSTMENT_SENSOR_TYPE)
                );
            });
        }

        [HttpPost]
        public Task<ApiResponse<PagingResponse<SensorTypeRowViewModel>>> GetFilteredAssetTypes(
            PagingRequest<SensorType, SensorTypeIndexFilter> request,
            CancellationToken cancellationToken
        )
        {
            return base.GetFilteredAssetTypes<SensorTypeRowViewModel>(request, cancellationToken);
        }
    }
}
