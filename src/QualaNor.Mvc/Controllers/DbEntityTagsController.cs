/*
 * Returns the tags attached to a given entity as an observable response.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;

namespace QualaNor.Mvc.Controllers;

public class DbEntityTagsController(CoreDbContext dbContext)
    : ApiController<DbEntityTag>(dbContext)
{
    [HttpPost]
    public ApiResponse GetTagsForEntity(ApiObservableGetter<Guid> getter)
    {
        // The one ID is compared with the asset, company, department and user columns, so a tag
        // matches if any of them equals it.
        return ApiResponseBuilder.Create<ObservableResponse<DbEntityTag>>(() => getter
            .GetResponseAndSubscribe(db, m => m.DbEntityTags, m => m.AssetId == getter.EntityId || m.CompanyId == getter.EntityId || m.DepartmentId == getter.EntityId || m.UserId == getter.EntityId));
    }
}
