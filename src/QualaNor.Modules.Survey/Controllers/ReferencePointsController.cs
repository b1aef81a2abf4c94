/*
 * Serves a paged list of reference points to the survey module's index view. Each row carries the
 * reference point and, only for GPS reference points, its location; other kinds get the default
 * location.
 */
using Universal = Sylenix.CS.Universal;
using Sylenix.CS.Attributes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Survey.Controllers.Abstractions;
using QualaNor.Modules.Survey.Models.Filters.Abstractions;
using QualaNor.SensorTypes.Models;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Modules.Survey.Controllers
{
  public class ReferencePointsController : ReferencePointsController<ReferencePoint, ReferencePointIndexFilter<ReferencePoint>>
  {
    public ReferencePointsController(CoreDbContext dbContext) : base(dbContext)
    {
    }

    [HttpPost]
    public Task<Universal.Classes.ApiResponse<PagingResponse<ReferencePointIndexRowViewModel>>> GetFilteredReferencePoints(PagingRequest<ReferencePoint, ReferencePointIndexFilter<ReferencePoint>> request, CancellationToken cancellationToken)
    {
      // The query pages ReferencePoints by the request's filter and projects the rows. It
      // registers ReferencePoint through Subscribe, then runs with the caller's cancellation
      // token.
      var response = ApiResponseBuilder.Create(async () => await this.BuildDbQuery<ReferencePointIndexRowViewModel>(
        dbContext => dbContext.ReferencePoints.Page(request)
          .Select(m => new ReferencePointIndexRowViewModel
          {
            ReferencePoint = m,
            Location = m is GpsReferencePoint ? (m as GpsReferencePoint).Location : default
          }))
        .Subscribe<ReferencePoint>()
        .Execute(cancellationToken)
        .ConfigureAwait(false));

      return response;
    }
  }

  [JSViewModel]
  public class ReferencePointIndexRowViewModel
  {
    public ReferencePoint ReferencePoint { get; set; }
    public GpsLocation Location { get; set; }
  }
}
