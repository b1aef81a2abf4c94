/*
 * Exposes sensor settings as an API controller over the context, plus one action that returns them
 * as a paged, subscribed list.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Mvc.Models.Filters;
using QualaNor.SensorTypes;

namespace QualaNor.Mvc.Controllers
{
    /// <summary>
    /// Sensor settings (thresholds and options of a sensor type) with their paged list.
    /// </summary>
    public class SensorSettingsController : ApiController<SensorSettings>
    {
        public SensorSettingsController(CoreDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// All sensor settings are queried with no ordering or condition added here; Page applies
        /// the request. The query is subscribed for SensorSettings and executed with the request's
        /// cancellation token, resuming without the captured context.
        /// </summary>
        [HttpPost]
        public Task<ApiResponse<PagingResponse<SensorSettings>>> GetFilteredSensorSettings(PagingRequest<SensorSettings, SensorSettingsFilter> request, CancellationToken cancellationToken) =>
            ApiResponseBuilder.Create(async () =>
                await this.BuildDbQuery(dbContext => dbContext.SensorSettings.Page(request))
                    .Subscribe<SensorSettings>()
                    .Execute(cancellationToken)
                    .ConfigureAwait(false));
    }
}
