/*
 * Runs timed air-sampling jobs by power-cycling a network switch outlet, then records the result
 * as a GPS sample point with air-sampler measurements. TakeAirSample starts a job, registers its
 * AirSampleStatus in a static table keyed by the switch address, and hands the job to a background
 * loop that polls once a second until the duration passes or the job is cancelled. CancelAirSample
 * and GetAirSampleStatus find the same status through that table. Each state change goes through
 * SaveSamplePoint, which on completion also numbers and stores one measurement per sample type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.SamplePoints;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;
using QualaNor.Modules.Survey.Controllers;
using QualaNor.Modules.Survey.VehicleDashboard.AirSampling;
using QualaNor.Modules.Survey.VehicleDashboard.NetworkSwitching;
using QualaNor.Modules.Survey.VehicleDashboard.Resources;
using QualaNor.SensorTypes.AirSampler;

namespace QualaNor.Modules.Survey.VehicleDashboard.Controllers;

/// <summary>
/// The primary-constructor parameters are captured for the controller's lifetime, so the background
/// job started by TakeAirSample keeps using them after the HTTP request has returned.
/// </summary>
public class NetworkSwitchController(
    IAuthContext authContext,
    IServiceScopeFactory serviceScopeFactory
) : Controller
{
    /// <summary>
    /// Resolved again on each access because it is an expression-bodied property, not a cached
    /// field.
    /// </summary>
    private static ILogger log => LogHelper.GetLogger<NetworkSwitchController>();

    /// <summary>
    /// Static, so every controller instance and request shares it; at most one status per switch
    /// address, and a new job on the same address replaces and disposes the old status.
    /// </summary>
    private static readonly ThreadSafeDictionary<IPAddress, AirSampleStatus> ACTIVE_PROCESSES = [];

    /// <summary>
    /// Per controller instance, and used only to turn a request's address into a switch whose
    /// IpAddress serves as the table key.
    /// </summary>
    private readonly NetworkSwitchFactory _networkSwitchFactory = new NetworkSwitchFactory();

    [HttpPost]
    public Task<ApiResponse> TakeAirSample(AirSampleRequest request)
    {
        // The job is fire-and-forget, so the response reports only whether starting it failed, not
        // how sampling ends.
        return ApiResponseBuilder.Create(InnerAction);

        async Task InnerAction()
        {
            ValidateRequest(request);
            // The scope is handed to the background job and used there to resolve
            // GpsSamplePointsController for each save.
            IServiceScope serviceScope = serviceScopeFactory.CreateScope();
            NetworkSwitch networkSwitch = _networkSwitchFactory.Create(request.IpAddress);
            // A detached copy of the request's default point with an empty ID; the background job
            // reuses this one object for every save, and SaveSamplePoint overwrites its Status and
            // FaultedReason each time.
            GpsSamplePoint samplePoint = new()
            {
                ID = Guid.Empty,
                UserId = request.DefaultPoint.UserId,
                SensorId = request.DefaultPoint.SensorId,
                Location = request.DefaultPoint.Location,
                Timestamp = request.DefaultPoint.Timestamp,
                ReferencePointId = request.DefaultPoint.ReferencePointId
            };
            AirSampleStatus airSampleStatus = new(request);

            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            try
            {
                airSampleStatus.OnStarted();
                // Registers the status before any switch call, so a cancel or status query can
                // find it even while the switch is being contacted.
                ACTIVE_PROCESSES.AddOrUpdate(
                    networkSwitch.IpAddress,
                    airSampleStatus,
                    (key, existing) =>
                    {
                        existing.Dispose();
                        return airSampleStatus;
                    }
                );

                NetworkSwitchStatusResponse switchStatus = await networkSwitch
                    .GetStatus(airSampleStatus.CancellationToken)
                    .ConfigureAwait(false);
                // If the outlet already reports "1" it is switched off first, so the job always
                // begins with a fresh off-to-on power cycle.
                if (switchStatus.outlet1 == "1")
                {
                    await networkSwitch.TurnOff(airSampleStatus.CancellationToken).ConfigureAwait(false);
                }

                await networkSwitch.TurnOn(airSampleStatus.CancellationToken).ConfigureAwait(false);
                // The wait lasts one second unless tcs completes first.
                await Task.WhenAny(Task.Delay(TimeSpan.FromSeconds(1)), tcs.Task).ConfigureAwait(false);
            }
            catch (HttpRequestException e)
            {
                // A connection failure is reported to the caller, and because the exception
                // escapes, the background job below is never started.
                airSampleStatus.OnFaulted(e);
                throw new Exception(string.Format(LocalizedText.NetworkSwitchController_NoConnection,
                    request.IpAddress));
            }
            catch (Exception e)
            {
                // Any other failure is only logged and recorded on the status; execution then
                // still reaches the background job, which saves the point as in progress.
                log.Error(
                    m => m(
                        "An error occurred when initiating the task to take the air sample using '{0}'.",
                        request?.IpAddress
                    ),
                    e
                );

                airSampleStatus.OnFaulted(e);
            }

            _ = Task.Run(async () =>
            {
                try
                {
                    // The point is saved once as InProgress before polling, so a record exists
                    // while the sampler runs.
                    await SaveSamplePoint(samplePoint, SamplePointStatus.InProgress, request, serviceScope,
                            airSampleStatus)
                        .ConfigureAwait(false);

                    while (!airSampleStatus.IsCompleted)
                    {
                        // The status token is checked on each pass, so a cancel is noticed within
                        // about one second.
                        if (airSampleStatus.CancellationToken.IsCancellationRequested)
                        {
                            // The switch is turned off in a separate task with
                            // CancellationToken.None, because the status token is already
                            // cancelled and would abort these calls. Failures there are only
                            // logged and do not stop the faulted save.
                            _ = Task.Run(
                                async () =>
                                {
                                    try
                                    {
                                        NetworkSwitch networkSwitch = _networkSwitchFactory.Create(request.IpAddress);
                                        NetworkSwitchStatusResponse switchStatus = await networkSwitch
                                            .GetStatus(CancellationToken.None)
                                            .ConfigureAwait(false);
                                        if (switchStatus.outlet1 == "1")
                                        {
                                            await networkSwitch.TurnOff(CancellationToken.None).ConfigureAwait(false);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        log.Error("An error occurred when turning off the air sampler.", e);
                                    }
                                });

                            // In this branch the entry stays in ACTIVE_PROCESSES, so status
                            // queries keep returning it until another job on the same address
                            // replaces it.
                            airSampleStatus.OnTimeout();
                            await SaveSamplePoint(samplePoint, SamplePointStatus.Faulted, request, serviceScope,
                                airSampleStatus);
                            break;
                        }
                        else if (airSampleStatus.Elapsed >= request.Duration)
                        {
                            airSampleStatus.OnComplete(success: true);
                            // Removed before the save, so a cancel arriving during the completed
                            // save finds no entry and is rejected.
                            ACTIVE_PROCESSES.TryRemove(networkSwitch.IpAddress, out _);
                            await SaveSamplePoint(samplePoint, SamplePointStatus.Completed, request, serviceScope,
                                airSampleStatus);
                            break;
                        }

                        await Task.Delay(TimeSpan.FromSeconds(1), CancellationToken.None).ConfigureAwait(false);
                    }

                    log.Info(samplePoint.FaultedReason);
                }
                catch (Exception e)
                {
                    // Any failure in the loop or in a save marks the job timed out and tries to
                    // store the point as Faulted, with the exception message as the reason.
                    airSampleStatus.OnTimeout();
                    try
                    {
                        await SaveSamplePoint(
                            samplePoint,
                            SamplePointStatus.Faulted,
                            request,
                            serviceScope,
                            airSampleStatus,
                            e.Message
                        );
                    }
                    catch
                    {
                        // If even the faulted save fails, the original exception is logged, not
                        // the one from the save.
                        log.Error(
                            "An error occurred when attempting to save the sample point with faulted status.",
                            e
                        );
                    }
                }
            });
        }
    }

    public async Task CreateAirSampleMeasurement(
        GpsSamplePoint samplePoint,
        AirSampleRequest airSampleRequest,
        AirSampleType type,
        CoreDbContext dbContext,
        GpsSamplePointsController controller,
        List<SamplePointMeasurement> unsavedMeasurements,
        AirSampleStatus airSampleStatus
    )
    {
        string sampleNumber = GenerateSampleNumber(samplePoint, type, dbContext, unsavedMeasurements);
        // Single requires exactly one result of this type, which SaveSamplePoint guarantees by
        // rebuilding AirSampleMeasurements just before calling this.
        airSampleStatus.AirSampleMeasurements.Where(x => x.Type == type).Single().SampleNumber = sampleNumber;

        AirSamplerMeasurement measurement = new AirSamplerMeasurement
        {
            Timestamp = DateTime.UtcNow,
            Location = samplePoint.Location,
            SampleNumber = sampleNumber,
            Type = type,
            Flow = airSampleRequest.FlowRate,
            RunTime = airSampleRequest.Duration
        };

        // Only Tritium uses its own sampler id; both I131 and Particulate are recorded against the
        // I131 sampler.
        Guid sensorId = type == AirSampleType.Tritium ? airSampleRequest.TritiumSamplerId : airSampleRequest.I131SamplerId;

        await CreateMeasurement(samplePoint, measurement, sensorId, dbContext, controller, unsavedMeasurements)
            .ConfigureAwait(false);
    }

    private void ValidateRequest(AirSampleRequest request)
    {
        // Types is a flag set, so zero means no sample type was chosen.
        if (request.Types == 0)
        {
            throw new Exception(LocalizedText.NetworkSwitchController_TakeAirSample_TypesException);
        }

        if (request.DefaultPoint.UserId == Guid.Empty)
        {
            throw new Exception(LocalizedText.NetworkSwitchController_TakeAirSample_UserIdException);
        }

        if (request.FlowRate == 0)
        {
            throw new Exception(LocalizedText.NetworkSwitchController_TakeAirSample_FlowRateException);
        }

        if (request.Duration == TimeSpan.Zero)
        {
            throw new Exception(LocalizedText.NetworkSwitchController_TakeAirSample_DurationException);
        }

        // The equality check only applies when both types are requested, since only then are both
        // sampler ids used.
        if (request.Types == (TakeAirSampleType.I131_Particulate | TakeAirSampleType.Tritium)
            && request.I131SamplerId == request.TritiumSamplerId)
        {
            throw new Exception(LocalizedText.NetworkSwitchController_TakeAirSample_SensorsSameException);
        }

        if (request.Types.HasFlag(TakeAirSampleType.I131_Particulate) 
            && request.I131SamplerId == Guid.Empty)
        {
            throw new Exception(LocalizedText.NetworkSwitchController_TakeAirSample_I131_ParticulateSamplerIdException);
        }

        if (request.Types.HasFlag(TakeAirSampleType.Tritium) 
            && request.TritiumSamplerId == Guid.Empty)
        {
            throw new Exception(LocalizedText.NetworkSwitchController_TakeAirSample_TritiumSamplerIdException);
        }
    }

    private static string GenerateSampleNumber(
        GpsSamplePoint samplePoint,
        AirSampleType type,
        CoreDbContext dbContext,
        List<SamplePointMeasurement> unsavedMeasurements
    )
    {
        // The serial number comes from the sensor on the sample point, not from either sampler id;
        // Single throws if that sensor does not exist.
        Sensor samplerDevice = dbContext.Sensors.Where(x => x.ID == samplePoint.SensorId).Single();
        string mediaType = type switch
        {
            AirSampleType.Particulate => "P",
            AirSampleType.I131 => "I",
            AirSampleType.Tritium => "T",
            _ => throw new Exception("Invalid air sample type."),
        };
        // Local date, not UTC, so the daily numbering restarts at local midnight.
        string dateString = DateTime.Now.ToString("yyMMdd");

        int sampleIndex = 0;
        List<SamplePointMeasurement> measurements = dbContext.SamplePointMeasurements
            .Where(x => x.SampleNumber.Contains(dateString) && x.SampleNumber.Contains($"-{mediaType}"))
            .ToList();
        // Measurements created earlier in the same save are not in the database yet, so they are
        // added here to keep numbers from repeating within one save.
        measurements.AddRange(unsavedMeasurements);
        foreach (SamplePointMeasurement measurement in measurements)
        {
            // Splitting on "-" plus the letter turns a number like "S-D-P03" into "S-D" and "03".
            // Numbers for other letters do not split and are skipped.
            string[] measurementParts = measurement.SampleNumber.Split($"-{mediaType}");

            {
                string measurementSerialNumberDate = measurementParts[0];
                if (measurementParts.Length == 1)
                {
                    continue;
                }

                int measurementIndex = int.Parse(measurementParts[1]);

                // Only numbers from the same device and day count, so each device gets its own
                // daily sequence per letter.
                if (measurementSerialNumberDate == $"{samplerDevice.SerialNo}-{dateString}"
                    && measurementIndex > sampleIndex)
                {
                    sampleIndex = measurementIndex;
                }
            }
        }

        sampleIndex++;
        // For example, if the highest match was P03, the new number ends in P04. The first sample
        // of the day is 01. The "00" format pads to two digits but allows more once the index
        // passes 99.
        string sampleNumber = $"{samplerDevice.SerialNo}-{dateString}-{mediaType}{sampleIndex.ToString("00")}";
        return sampleNumber;
    }

    public async Task CreateMeasurement(
        SamplePoint samplePoint,
        AirSamplerMeasurement measurement,
        Guid sensorId,
        CoreDbContext dbContext,
        GpsSamplePointsController controller,
        List<SamplePointMeasurement> unsavedMeasurements
    )
    {
        // The link row ties the sampler sensor to the sample point. It is only tracked here and is
        // written by the SaveChanges at the end of SaveSamplePoint.
        SamplePointMeasurement samplePointMeasurement = new SamplePointMeasurement()
        {
            ID = Guid.NewGuid(),
            SamplePointId = samplePoint.ID,
            Timestamp = measurement.Timestamp,
            SensorId = sensorId,
            SampleNumber = measurement.SampleNumber
        };

        // Added to the shared list so later GenerateSampleNumber calls in the same save take this
        // number into account.
        unsavedMeasurements.Add(samplePointMeasurement);
        dbContext.SamplePointMeasurements.Add(samplePointMeasurement);
        await controller.SaveMeasurementToDb(sensorId, measurement).ConfigureAwait(false);
    }

    [HttpPost]
    public ApiResponse CancelAirSample(AirSampleRequest request)
    {
        return ApiResponseBuilder.Create(InnerAction);

        void InnerAction()
        {
            NetworkSwitch networkSwitch = _networkSwitchFactory.Create(request.IpAddress);

            // The lookup uses the address as normalised by the factory, matching how TakeAirSample
            // stored it.
            if (!ACTIVE_PROCESSES.TryGetValue(networkSwitch.IpAddress, out AirSampleStatus status))
            {
                throw new InvalidOperationException(
                    LocalizedText.NetworkSwitchController_TakeAirSample_CancelException_AlreadyStarted);
            }

            if (status.IsCompleted)
            {
                throw new InvalidOperationException(
                    LocalizedText.NetworkSwitchController_TakeAirSample_CancelException_AlreadyComplete);
            }

            // Only signals the token; the background loop performs the switch-off and the faulted
            // save on its next poll.
            status.Cancel();
        }
    }

    [HttpPost]
    public ApiResponse<AirSampleStatus> GetAirSampleStatus(AirSampleRequest request)
    {
        return ApiResponseBuilder.Create(InnerAction);

        AirSampleStatus InnerAction()
        {
            NetworkSwitch networkSwitch = _networkSwitchFactory.Create(request.IpAddress);
            // An address with no job gets a new, unregistered status built from the request rather
            // than an error.
            AirSampleStatus result = ACTIVE_PROCESSES.TryGetValue(networkSwitch.IpAddress, out AirSampleStatus status)
                ? status
                : new AirSampleStatus(request);
            return result;
        }
    }

    private async Task SaveSamplePoint(
        GpsSamplePoint samplePoint,
        SamplePointStatus newStatus,
        AirSampleRequest airSampleRequest,
        IServiceScope serviceScope,
        AirSampleStatus airSampleStatus,
        string faultedReason = null
    )
    {
        samplePoint.Status = newStatus;
        // Any call without faultedReason clears a reason set by an earlier save of the same
        // object.
        samplePoint.FaultedReason = faultedReason;

        using CoreDbContext dbContext = new(authContext);
        GpsSamplePointsController gpsSamplePointsController =
            serviceScope.ServiceProvider.GetRequiredService<GpsSamplePointsController>();
        // Measurements below are attached to the returned entity, not to the detached samplePoint
        // object.
        GpsSamplePoint dbEntity = gpsSamplePointsController.AddOrUpdateEntity(samplePoint, dbContext);
        if (newStatus == SamplePointStatus.Completed)
        {
            // The sample point's sensor must be an EpVehicleSensor. Both instrument states are
            // loaded eagerly so their IsIdle flags can be read after the query.
            EpVehicleSensor vehicleSensor = dbContext
                .Sensors.Where(x => x.ID == samplePoint.SensorId)
                .Cast<EpVehicleSensor>()
                .Include(x => x.OpenRadEye)
                .ThenInclude(x => x.CurrentState)
                .Include(x => x.ClosedRadEye)
                .ThenInclude(x => x.CurrentState)
                .Single();

            // A warning exists when an instrument has a current state that is not idle; a missing
            // instrument or state counts as no warning.
            bool hasOpenInstrumentWarning = vehicleSensor.OpenRadEye?.CurrentState is { IsIdle: false };
            bool hasClosedInstrumentWarning = vehicleSensor.ClosedRadEye?.CurrentState is { IsIdle: false };
            bool hasWarning = hasOpenInstrumentWarning || hasClosedInstrumentWarning;
            if (hasWarning)
            {
                // This extra row carries the vehicle measurement timestamp and has no sample
                // number, so GenerateSampleNumber does not count it.
                SamplePointMeasurement reportingMeasurement = new SamplePointMeasurement()
                {
                    ID = Guid.NewGuid(),
                    SamplePointId = samplePoint.ID,
                    Timestamp = airSampleRequest.VehicleMeasurementTimestamp,
                    SensorId = samplePoint.SensorId
                };

                dbContext.SamplePointMeasurements.Add(reportingMeasurement);
            }

            List<AirSampleType> airSampleTypesToProcess = [];
            if (airSampleRequest.Types.HasFlag(TakeAirSampleType.Tritium))
            {
                airSampleTypesToProcess.Add(AirSampleType.Tritium);
            }

            // One I131_Particulate request yields two sample types, I131 and Particulate, both
            // numbered and stored separately.
            if (airSampleRequest.Types.HasFlag(TakeAirSampleType.I131_Particulate))
            {
                airSampleTypesToProcess.Add(AirSampleType.I131);
                airSampleTypesToProcess.Add(AirSampleType.Particulate);
            }

            airSampleStatus.AirSampleMeasurements = airSampleTypesToProcess
                .Select(x =>
                    new AirSampleResult()
                    {
                        Type = x
                    }).ToList();

            List<SamplePointMeasurement> unsavedMeasurements = [];

            // The types run one after another because each number depends on the entries the
            // previous one added to unsavedMeasurements.
            foreach (AirSampleType type in airSampleTypesToProcess)
            {
                await CreateAirSampleMeasurement(dbEntity, airSampleRequest, type, dbContext,
                        gpsSamplePointsController,
                        unsavedMeasurements, airSampleStatus)
                    .ConfigureAwait(false);
            }
        }

        // A single SaveChanges commits the sample point update and every tracked measurement row
        // together.
        dbContext.SaveChanges();
    }
}
