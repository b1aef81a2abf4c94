/*
 * Serves a paged, filtered list of sample point requests. Each row holds the request, its sensor,
 * and fields that exist only on some request kinds: the reference point for reference requests and
 * the location for GPS requests, left at default otherwise. SamplePointRequest, ReferencePoint and
 * Sensor are each registered with Subscribe before the query runs.
 */
using Universal = Sylenix.CS.Universal;
using Sylenix.CS.Attributes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Survey.Controllers.Abstractions;
using QualaNor.Modules.Survey.Models.Filters;
using QualaNor.SensorTypes.Models;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Modules.Survey.Controllers
{
  public class SamplePointRequestsController : SamplePointRequestsController<SamplePointRequest>
  {
    public SamplePointRequestsController(CoreDbContext dbContext) : base(dbContext)
    {
    }

    [HttpPost]
    public Task<Universal.Classes.ApiResponse<PagingResponse<SamplePointRequestIndexRowViewModel>>> GetFilteredSamplePointRequests(PagingRequest<SamplePointRequest, SamplePointRequestIndexFilter> request, CancellationToken cancellationToken)
    {
      // Paging and filtering come from the request's SamplePointRequestIndexFilter, and the
      // cancellation token is passed to Execute.
      var response = ApiResponseBuilder.Create(async () => await this.BuildDbQuery<SamplePointRequestIndexRowViewModel>(
        dbContext => dbContext.SamplePointRequests.Page(request)
          .Select(m => new SamplePointRequestIndexRowViewModel
          {
            SamplePointRequest = m,
            ReferencePoint = m is ReferenceSamplePointRequest ? (m as ReferenceSamplePointRequest).ReferencePoint : default,
            Location = m is GpsSamplePointRequest ? (m as GpsSamplePointRequest).Location : default,
            Sensor = m.Sensor
          }))
      .Subscribe<SamplePointRequest>()
      .Subscribe<ReferencePoint>()
      .Subscribe<Sensor>()
      .Execute(cancellationToken)
      .ConfigureAwait(false));

      return response;
    }
  }

  [JSViewModel]
  public class SamplePointRequestIndexRowViewModel
  {
    public SamplePointRequest SamplePointRequest { get; set; }
    public ReferencePoint ReferencePoint { get; set; }
    public GpsLocation Location { get; set; }
    public Sensor Sensor { get; set; }
  }
}
