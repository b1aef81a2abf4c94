/*
 * Passes the database context to the base API controller for live feed status records and adds
 * nothing else.
 */
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Video;

namespace QualaNor.Modules.Video.Controllers
{
    public class LiveFeedStatusesController : ApiController<LiveFeedStatus>
    {
        public LiveFeedStatusesController(CoreDbContext dbContext)
            : base(dbContext) { }
    }
}
