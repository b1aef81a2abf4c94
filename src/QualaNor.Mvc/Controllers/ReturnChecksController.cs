/*
 * Serves ReturnCheck records through the shared ApiController base and adds one lookup for the
 * criteria attached to a check.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;

namespace QualaNor.Mvc.Controllers
{

    public class ReturnChecksController : ApiController<ReturnCheck>
    {
        public ReturnChecksController(CoreDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Criteria are matched on SensorResultCheckId equal to getter.EntityId, and the getter is
        /// subscribed to them; the result is typed as an ObservableResponse of
        /// SensorResultCheckCriterion.
        /// </summary>
        [HttpPost]
        public ApiResponse GetReturnCheckCriteria(ApiObservableGetter getter) =>
            ApiResponseBuilder.Create<ObservableResponse<SensorResultCheckCriterion>>(() =>
                getter.GetResponseAndSubscribe(db, m => m.ReturnCheckCriteria, m => m.SensorResultCheckId == getter.EntityId));
    }
}
