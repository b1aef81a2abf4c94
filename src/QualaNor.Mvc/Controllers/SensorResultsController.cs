using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.SensorTypes;

namespace QualaNor.Mvc.Controllers
{
    /// <summary>
    /// Sensor results are not DbEntities, so the results are read through the observable getter
    /// directly. A result is never changed in place: an edit stores a new result and an amendment
    /// that names the result it replaces.
    /// </summary>
    [Authorize]
    public class SensorResultsController : Controller
    {
        private readonly CoreDbContext db;
        private readonly IAuthContext authContext;

        public SensorResultsController(CoreDbContext dbContext, IAuthContext authContext)
        {
            db = dbContext;
            this.authContext = authContext;
        }

        [HttpPost]
        public ApiResponse<ObservableResponse<SensorResult>> GetOne(ApiObservableGetter getter) =>
            ApiResponseBuilder.Create(() => getter.GetResponseAndSubscribe(db, m => m.SensorResults, m => m.ID == getter.EntityId));

        /// <summary>
        /// Replaces the return result of the issue record with the given result, recording why.
        /// </summary>
        [HttpPost]
        public ApiResponse Edit(SensorResult sensorResult, Guid issueReturnRecordId, string description) =>
            ApiResponseBuilder.Create(() =>
            {
                var record = db.IssueReturnRecords.First(m => m.ID == issueReturnRecordId);

                sensorResult.ID = Guid.NewGuid();
                db.SensorResults.Add(sensorResult);

                db.SensorResultAmendments.Add(new SensorResultAmendment
                {
                    AmendmentDate = DateTime.UtcNow,
                    AmendedById = authContext.AccessType == AccessType.User ? authContext.Id : null,
                    Description = description,
                    OriginalResultId = record.ReturnResultId,
                    SensorResultId = sensorResult.ID,
                    IssueReturnRecordId = record.ID,
                });

                record.ReturnResultId = sensorResult.ID;
                db.SaveChanges();
            });
    }
}
