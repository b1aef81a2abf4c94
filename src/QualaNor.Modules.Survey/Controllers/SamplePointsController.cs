/*
 * Serves sample point actions over HTTP POST: listing the measurements a sample point references,
 * marking a sample point completed, and returning a filtered page of sample points with their
 * related entities. Sample points, sensors and measurement references come from the database
 * context passed to the base controller, while measurement values are read from table storage by
 * sensor and timestamp. Each action runs its work inside ApiResponseBuilder.Create.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Survey.Models.Filters;
using QualaNor.Providers;
using QualaNor.TableStorage;

namespace QualaNor.Modules.Survey.Controllers
{
    public class SamplePointsController : ApiController<SamplePoint>
    {
        /// <summary>
        /// Table storage that GetMeasurement queries once per measurement reference, keyed by
        /// sensor and timestamp.
        /// </summary>
        private readonly ITableStorage tableStorage;

        public SamplePointsController(CoreDbContext dbContext, ITableStorage tableStorage)
            : base(dbContext)
        {
            this.tableStorage = tableStorage;
        }

        [HttpPost]
        public async Task<ApiResponse<List<Measurement>>> GetMeasurement(Guid id)
        {
            return await ApiResponseBuilder.Create(async () =>
            {
                // First throws when no sample point has this id, so an unknown id never reaches
                // the loop.
                var samplePoint = db.SamplePoints
                    .Include(x => x.MeasurementReferences)
                    .Include(m => m.Sensor)
                    .ThenInclude(m => m.AssetType)
                    .First(m => m.ID == id);

                var result = new List<Measurement>();

                foreach (var measurementReference in samplePoint.MeasurementReferences)
                {
                    // The storage lookup needs Timestamp.Value, so references without a timestamp
                    // are skipped.
                    if (measurementReference.Timestamp == null) continue;

                    // The sensor is read from each reference's own SensorId, one query per
                    // reference, and Single throws if zero or several sensors match.
                    var sensor = db.Sensors.Single(x => x.ID == measurementReference.SensorId);

                    var measurement = await tableStorage
                        .SelectSample(sensor, measurementReference.Timestamp.Value)
                        .ConfigureAwait(false);

                    // A lookup that finds no stored sample returns null and adds nothing, so the
                    // list can be shorter than the reference count.
                    if (measurement != null)
                    {
                        result.Add((Measurement)measurement);
                    }
                }

                // Newest first: a measurement at 11:00 is listed before one at 10:00.
                return result.OrderByDescending(x => x.Timestamp).ToList();
            });
        }

        [HttpPost]
        public async Task<ApiResponse> CompleteSamplePoint(Guid samplePointId)
        {
            return await ApiResponseBuilder.Create(async () =>
            {
                // Single throws when the id matches no sample point, so no status is written in
                // that case.
                var samplePoint = db.SamplePoints.Single(x => x.ID == samplePointId);

                samplePoint.Status = SamplePointStatus.Completed;

                db.SaveChanges();
            });
        }

        [HttpPost]
        public async Task<ApiResponse<PagingResponse<SamplePointIndexRowViewModel>>> GetFilteredSamplePoints(PagingRequest<SamplePoint, SamplePointIndexFilter> request, CancellationToken cancellationToken)
        {
            return await ApiResponseBuilder.Create(async () =>
            {
                // Paging is applied before the projection, so each row holds one sample point with
                // its user, reference point, sensor and measurement references, and the four
                // Subscribe calls are chained before Execute runs with the cancellation token.
                var pagingResponse = await this.BuildDbQuery(dbContext => dbContext.SamplePoints
                    .Page(request)
                    .Select(m => new SamplePointIndexRowViewModel
                    {
                        SamplePoint = m,
                        User = m.User,
                        ReferencePoint = m.ReferencePoint,
                        Sensor = m.Sensor,
                        SamplePointMeasurements = m.MeasurementReferences.ToArray()
                    })
                ).Subscribe<SamplePoint>()
                    .Subscribe<QualaNor.Core.DbModels.ReferencePoint>()
                    .Subscribe<QualaNor.Core.DbModels.User>()
                    .Subscribe<QualaNor.Core.DbModels.Sensor>()
                    .Execute(cancellationToken)
                    .ConfigureAwait(false);

                return pagingResponse;
            });
        }
    }
}
