/*
 * Exposes the results of one RadResponderResponse: GetResults passes the getter to the injected
 * RadResponderResultsController and runs that controller's GetManyWhere over RadResponderResult.
 */
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using Microsoft.AspNetCore.Mvc;
using System.Linq.Expressions;
using Sylenix.Observable.Models;
using Sylenix.CS.Universal.Models;
using Sylenix.CS.Universal.Classes;

namespace QualaNor.Mvc.Controllers
{
    public class RadResponderResponsesController : ApiController<RadResponderResponse>
    {
        private readonly RadResponderResultsController radResponderResultsController;

        public RadResponderResponsesController(CoreDbContext dbContext, RadResponderResultsController radResponderResultsController) : base(dbContext)
        {
            this.radResponderResultsController = radResponderResultsController;
        }

        /// <summary>
        /// Only results whose ResponseId equals getter.EntityId come back, so the caller must put
        /// the response's ID in EntityId.
        /// </summary>
        [HttpPost]
        public ApiResponse<ObservableResponse<RadResponderResult>> GetResults(ApiObservableGetter getter)
            => radResponderResultsController.GetManyWhere(getter, m => m.ResponseId == getter.EntityId);
    }
}
