/*
 * Saves GPS sample points together with the measurement that recorded them, and forwards air
 * sampler readings for an existing measurement to the measurement pipeline. Save creates or
 * updates the point through AddOrUpdateEntity, adds a SamplePointMeasurement tied to that point
 * and sensor, and stores both with one SaveChanges call on the shared db context. SaveMeasurement
 * later finds that measurement by sample point and timestamp, checks the count rates, and passes
 * the reading to RootHandler inside a fresh service scope.
 */
using Universal = Sylenix.CS.Universal;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Classes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.SamplePoints;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;
using QualaNor.Core.Handlers;
using QualaNor.Core.Resources;
using QualaNor.Modules.Survey.Controllers.Abstractions;
using QualaNor.Modules.Survey.Models;
using QualaNor.Providers;
using QualaNor.SensorTypes.AirSampler;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace QualaNor.Modules.Survey.Controllers
{
  public class GpsSamplePointsController : SamplePointsController<GpsSamplePoint>
  {
    /// <summary>
    /// Opens a separate dependency injection scope for each forwarded measurement, so RootHandler
    /// and its dependencies are resolved apart from the request's services.
    /// </summary>
    private readonly IServiceScopeFactory serviceScopeFactory;

    public GpsSamplePointsController(CoreDbContext dbContext, IServiceScopeFactory serviceScopeFactory) : base(dbContext)
    {
      this.serviceScopeFactory = serviceScopeFactory;
    }

    [HttpPost]
    public Universal.Classes.ApiResponse<GpsSamplePoint> Save(SaveSamplePointRequest request)
    {
      var response = ApiResponseBuilder.Create(
        () =>
        {
          // This runs first so that a new point already has its generated ID, which the
          // measurement below copies. Nothing is written to the database until SaveChanges.
          var samplePoint = AddOrUpdateEntity(request.SamplePoint, db);

          var measurement = new SamplePointMeasurement
          {
            Timestamp = request.MeasurementTimestamp,
            SamplePointId = samplePoint.ID,
            SensorId = request.SamplePoint.SensorId,
          };

          db.SamplePointMeasurements.Add(measurement);
          // One call stores the new or changed sample point and the measurement together.
          db.SaveChanges();

          return samplePoint;
        });

      return response;
    }

    public GpsSamplePoint AddOrUpdateEntity(GpsSamplePoint viewModel, CoreDbContext dbContext)
    {
      GpsSamplePoint samplePoint;

      // An empty ID marks a new point. Any other ID must match an existing GpsSamplePoint, because
      // First throws when none does.
      if (viewModel.ID == Guid.Empty)
      {
        viewModel.ID = Guid.NewGuid();
        dbContext.SamplePoints.Add(viewModel);

        samplePoint = viewModel;

        // Single throws unless exactly one sensor has this ID. The center point is loaded
        // explicitly and may be missing; in that case distance, bearing and the center link stay
        // unset.
        var epVehicleSensor = dbContext.Sensors.Single(s => s.ID == viewModel.SensorId) as EpVehicleSensor;
        epVehicleSensor.CenterPoint = dbContext.GpsReferencePoints.SingleOrDefault(x => x.ID == epVehicleSensor.CenterPointId);

        if (epVehicleSensor.CenterPoint != null)
        {
          samplePoint.DistanceFromCenterKm = GpsLocationCalculator.GetDistanceInKilometers(viewModel.Location, epVehicleSensor.CenterPoint.Location);
          // The heading is measured from the center point toward the sample point, then converted
          // to degrees before it is stored.
          var degreesFromDistance = GpsLocationCalculator.CalculateHeadingRadians(epVehicleSensor.CenterPoint.Location, viewModel.Location);
          samplePoint.DegreesFromCenter = GpsLocationCalculator.RadiansToDegrees(degreesFromDistance);
          samplePoint.CenterPointId = epVehicleSensor.CenterPoint.ID;
        }
      }
      else
      {
        samplePoint = dbContext.GpsSamplePoints.First(m => m.ID == viewModel.ID);
        this.UpdateEntity(samplePoint, viewModel);
      }

      return samplePoint;
    }

    protected override void UpdateEntity(SamplePoint dbEntity, SamplePoint viewModel)
    {
      base.UpdateEntity(dbEntity, viewModel);

      // The base method copies the shared fields first, and Location is copied after it. Both
      // casts throw if either entity is not a GpsSamplePoint.
      var samplePoint = (GpsSamplePoint)dbEntity;
      var viewModelAsAirSamplerSamplePoint = (GpsSamplePoint)viewModel;

      samplePoint.Location = viewModelAsAirSamplerSamplePoint.Location;
    }

    [HttpPost]
    public Task<Universal.Classes.ApiResponse> SaveMeasurement(SaveMeasurementRequest request)
    {
      var response = ApiResponseBuilder.Create(async () =>
      {
        // Measurements are matched on sample point and exact timestamp. SingleOrDefault throws if
        // more than one row matches, and finding none leads to the localized error below.
        var measurement = db.SamplePointMeasurements.SingleOrDefault(x =>
          x.SamplePointId == request.SamplePointId && x.Timestamp == request.AirSamplerMeasurement.Timestamp);

        if (measurement is null)
        {
          throw new Exception(LocalizedText.GpsSamplePointController_NoMeasurementFoundException);
        }

        // Equal rates pass. A background of 12 with a gross of 10 is rejected before anything is
        // forwarded.
        if (request.AirSamplerMeasurement.BackgroundCountRate > request.AirSamplerMeasurement.GrossCountRate)
        {
          throw new Exception(LocalizedText.AirSamplerMeasurement_BackgroundGreaterThanGross);
        }

        await this.SaveMeasurementToDb(measurement.SensorId, request.AirSamplerMeasurement).ConfigureAwait(false);

        db.SaveChanges();
      });

      return response;
    }

    /// <summary>
    /// Built once for the class. Single requires the air sampler type to expose exactly one sensor
    /// type.
    /// </summary>
    private static readonly QualaNor.SensorTypes.SensorType AIRSAMPLER_SENSOR_TYPE =
      new AirSamplerSensorType().SensorTypes.Single();

    public Task SaveMeasurementToDb(Guid sensorId, AirSamplerMeasurement measurement)
    {
      if (measurement is null)
      {
        throw new ArgumentNullException(nameof(measurement), "A measurement is required.");
      }

      // The scope is disposed after ProcessMeasurements returns, so the work runs synchronously
      // and an already completed task is returned afterwards.
      using (var serviceScope = serviceScopeFactory.CreateScope())
      {
        var rootHandler = serviceScope.ServiceProvider.GetRequiredService<RootHandler>();

        var eventArgs = new MeasurementReceivedEventArgs(
          sensorType: AIRSAMPLER_SENSOR_TYPE,
          measurements: [measurement]);

        rootHandler.ProcessMeasurements(
          sensorId: sensorId,
          e: eventArgs);
      }

      return Task.CompletedTask;
    }
  }
}
