/*
 * Serves the HTTP endpoints that issue, return and adjust asset records and that list and export
 * them. Most write endpoints hand the incoming records to the injected IssueReturnManager and then
 * commit with a single SaveChanges on the CoreDbContext held by the ApiController base.
 * CheckCanIssue runs the same Issue call but only validates the pending changes, without saving.
 * Read endpoints either query IssueReturnRecords directly, as in the paged listing, or pass a
 * predicate to the base GetManyWhere helper. The two exports filter records and name the file
 * after the filter's date range in the client's local time. Every endpoint except CheckApiVersion
 * requires authorization.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Linq;
using Sylenix.Logging;
using Sylenix.Mvc.Builders;
using Sylenix.Mvc.Responses;
using Sylenix.Observable;
using Sylenix.Observable.Models;
using Sylenix.Reflection;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Abstractions;
using QualaNor.SensorTypes.Epd.Enums;
using QualaNor.SensorTypes.Epd.Neutron;
using QualaNor.Core.Authentication;
using QualaNor.Core.Classes;
using QualaNor.Core.Classes.Csv;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Controllers;
using QualaNor.Modules.Extensions;
using QualaNor.Modules.IssueReturn.Extensions;
using QualaNor.Modules.IssueReturn.Helpers;
using QualaNor.Modules.IssueReturn.Models;
using QualaNor.Modules.IssueReturn.Models.Filters;
using QualaNor.Modules.IssueReturn.Resources;
using QualaNor.Modules.IssueReturn.Responses;
using QualaNor.Modules.Paging;
using QualaNor.TableStorage;

namespace QualaNor.Modules.IssueReturn.Controllers
{
    [Authorize]
    public class IssueReturnRecordsController : ApiController<CoreDbContext, IssueReturnRecord>
    {
        /// <summary>
        /// Taken from the assembly that holds LicenseInfo and read once by the static constructor,
        /// so every instance and request reports the same value.
        /// </summary>
        private static readonly Version serverVersion;

        private const int WriteTimeoutMilliseconds = 10000;

        private const int ReadTimeoutMilliseconds = 10000;

        static IssueReturnRecordsController()
        {
            var assembly = typeof(LicenseInfo).Assembly;
            var assemblyName = assembly.GetName();
            serverVersion = assemblyName.Version!;
        }

        /// <summary>
        /// The database context goes to the base class and is reached below as db; the other
        /// services are kept in the readonly fields at the end of the class.
        /// </summary>
        public IssueReturnRecordsController(CoreDbContext dbContext, IAuthContext authcontext, ITableStorage tableStorage, IssueReturnManager issueReturnManager, BatchMoveRecordManager batchMoveRecordManager) : base(dbContext)
        {
            this.authcontext = authcontext;
            this.tableStorage = tableStorage;
            this.issueReturnManager = issueReturnManager;
            this.batchMoveRecordManager = batchMoveRecordManager;
        }

        /// <summary>
        /// Callable without authentication. Data always carries the server version, and Successful
        /// is true only for client API major version 14. For example, 14.3 passes, while 13.9 or
        /// 15.0 fail with a message naming both versions. Any exception, such as a null
        /// apiVersionInfo, is caught and recorded on the response through OnException rather than
        /// thrown.
        /// </summary>
        [HttpPost, AllowAnonymous]
        public ApiResponse CheckApiVersion(ApiVersionInfo apiVersionInfo)
        {
            ApiResponse response = new ApiResponse();
            try
            {
                response.Data = serverVersion.ToString();
                if (apiVersionInfo.ApiVersion.Major == 14)
                {
                    response.Successful = true;
                }
                else
                {
                    response.Successful = false;
                    response.Message = $"Issue/Return API v{apiVersionInfo.ApiVersion} is not supported by QualaNor v{serverVersion}.";
                }
            }
            catch (Exception e)
            {
                response.OnException(e);
            }

            return response;
        }

        /// <summary>
        /// Builds a paged projection in which each row carries the record, its related entities and
        /// an amendment flag. The Subscribe calls name the entity types used in the rows before
        /// Execute runs the query with the caller's cancellation token.
        /// </summary>
        [HttpPost]
        public async Task<ApiResponse<PagingResponse<IssueReturnRecordIndexRowViewModel>>> GetFilteredIssueReturnRecords(PagingRequest<IssueReturnRecord, IssueReturnIndexFilter> request, CancellationToken cancellationToken)
        {
            return await ApiResponseBuilder.Create(async () => 
                await this.BuildDbQuery<IssueReturnRecordIndexRowViewModel>(dbContext => {
                        IQueryable<IssueReturnRecord> query = dbContext.IssueReturnRecords;

                        // A default order applies only when the request has no OrderBy. Open
                        // records come first because false sorts before true, then the most
                        // recently returned, then the most recently issued. With an OrderBy, the
                        // query reaches Page unordered.
                        if (request.OrderBy is null) 
                            query = query.OrderBy(m => m.IsReturned).ThenByDescending(m => m.DateReturned).ThenByDescending(m => m.DateIssued);
                        
                        var queryable = query.Page(request);
                        // HasAmendments is part of the same LINQ query, so it is evaluated per row
                        // inside the database query. It is true when any SensorResultAmendment
                        // references the record's ID.
                        return queryable.Select(record => new IssueReturnRecordIndexRowViewModel {
                                IssueReturnRecord = record,
                                Asset = record.Asset,
                                Activity = record.Activity,
                                Zone = record.Zone,
                                KioskIssueZone = record.KioskIssueZone,
                                KioskReturnZone = record.KioskReturnZone,
                                User = record.User,
                                IssuedBy = record.IssuedBy,
                                ReturnedBy = record.ReturnedBy,
                                HasAmendments = dbContext.SensorResultAmendments.Any(amendment => amendment.IssueReturnRecordId == record.ID)
                        });
                    })
                    .Subscribe<IssueReturnRecord>()
                    .Subscribe<Asset>()
                    .Subscribe<Activity>()
                    .Subscribe<Zone>()
                    .Subscribe<User>()
                    .Execute(cancellationToken)
                    .ConfigureAwait(false)
            );
        }

        /// <summary>
        /// Creates or edits adjustment records only, and both paths finish with one SaveChanges. A
        /// create stores the whole payload, including its ReturnResult. An edit copies selected
        /// fields onto the stored record and its tracked result.
        /// </summary>
        [HttpPost]
        public ApiResponse SaveDoseRecord(IssueReturnRecord viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // This check comes before any database access, so a payload of another type fails
                // without touching the context.
                if (viewModel.Type != IssueReturnRecordType.Adjust)
                    throw new NotSupportedException(
                        $"Issue/return records must be adjustments to be modified using {nameof(IssueReturnRecordsController)}.{nameof(SaveDoseRecord)}.");
                
                // Navigation properties are resolved from the IDs. First throws when no match
                // exists, so an unknown user, or an asset ID absent from Sensors, fails the whole
                // request.
                viewModel.Asset = viewModel.AssetId != null ? db.Sensors.First(m => m.ID == viewModel.AssetId) : null;
                viewModel.User = viewModel.UserId != null ? db.Users.First(m => m.ID == viewModel.UserId) : null;

                // Only user-type authentication yields an ID. Other access types leave IssuedById
                // and ReturnedById null on a new record.
                var userId = (db.Auth.AccessType != AccessType.User) ? null : db.Auth.Id;

                // An empty ID marks a new record. It gets a fresh ID, the caller is recorded as
                // both issuer and returner, and the payload is added as it stands.
                if (viewModel.ID == Guid.Empty)
                {
                    viewModel.ID = Guid.NewGuid();
                    viewModel.IssuedById = userId;
                    viewModel.ReturnedById = userId;
                    db.IssueReturnRecords.Add(viewModel);
                }
                else
                {
                    // ReturnResult is loaded with the record so the copies below change that
                    // tracked result in place. First throws if no record has the given ID.
                    var record = db.IssueReturnRecords.Include(m => m.ReturnResult).First(m => m.ID == viewModel.ID);
                    // The stored record must be an adjustment too, so an issue or return record is
                    // not overwritten through an adjustment-typed payload carrying its ID.
                    if (record.Type != IssueReturnRecordType.Adjust)
                        throw new NotSupportedException(
                            $"Issue/return records must be adjustments to be modified using {nameof(IssueReturnRecordsController)}.{nameof(SaveDoseRecord)}.");
                    // Only the user and the two dates are taken from the payload. Asset, zone,
                    // activity and type keep their stored values.
                    record.UserId = viewModel.UserId;
                    record.DateIssued = viewModel.DateIssued;
                    record.DateReturned = viewModel.DateReturned;

                    // The common EPD fields are copied only when both the stored and the incoming
                    // results are BaseEpdResult. If either is null or of another kind, the stored
                    // result stays unchanged.
                    if (record.ReturnResult is BaseEpdResult epdResult && viewModel.ReturnResult is BaseEpdResult vmEpdResult)
                    {
                        epdResult.SerialNo = vmEpdResult.SerialNo;
                        epdResult.HwVer = vmEpdResult.HwVer;
                        epdResult.SwVer = vmEpdResult.SwVer;
                        epdResult.FuncFlags = vmEpdResult.FuncFlags;
                        epdResult.EpdType = vmEpdResult.EpdType;
                        epdResult.IsTelemetryEnabled = vmEpdResult.IsTelemetryEnabled;
                        epdResult.WearerId = vmEpdResult.WearerId;
                        epdResult.WearerName = vmEpdResult.WearerName;
                        epdResult.TaskId = vmEpdResult.TaskId;
                        epdResult.EpdClock = vmEpdResult.EpdClock;
                        epdResult.RealTime = vmEpdResult.RealTime;
                        epdResult.IssueCount = vmEpdResult.IssueCount;
                        epdResult.OffTime = vmEpdResult.OffTime;
                        epdResult.OperatingStatus = vmEpdResult.OperatingStatus;
                        epdResult.ErrorStatus = vmEpdResult.ErrorStatus;
                        epdResult.AlarmStatus = vmEpdResult.AlarmStatus;
                        epdResult.OtherAlarms = vmEpdResult.OtherAlarms;
                        epdResult.EepromBadsectors = vmEpdResult.EepromBadsectors;
                        epdResult.Hp10Dose = vmEpdResult.Hp10Dose;
                        epdResult.Hp07Dose = vmEpdResult.Hp07Dose;
                        epdResult.Knocks = vmEpdResult.Knocks;
                        epdResult.Resets = vmEpdResult.Resets;
                        epdResult.QualityData = vmEpdResult.QualityData;
                        epdResult.HgCounts = vmEpdResult.HgCounts;
                        epdResult.SgCounts = vmEpdResult.SgCounts;
                        epdResult.FbCounts = vmEpdResult.FbCounts;
                        epdResult.BcCounts = vmEpdResult.BcCounts;
                        epdResult.Hg2Counts = vmEpdResult.Hg2Counts;
                        epdResult.Sg2Counts = vmEpdResult.Sg2Counts;
                        epdResult.Sg3Counts = vmEpdResult.Sg3Counts;
                        epdResult.Fb2Counts = vmEpdResult.Fb2Counts;
                        epdResult.An1Counts = vmEpdResult.An1Counts;
                        epdResult.FnCounts = vmEpdResult.FnCounts;
                        epdResult.Fn2Counts = vmEpdResult.Fn2Counts;
                    }

                    // The type-specific fields follow, and the else-if makes the two branches
                    // exclusive. A pair matching EpdResult never reaches the neutron copy, and a
                    // stored and incoming result of different subtypes matches neither.
                    if (record.ReturnResult is EpdResult epdResult2 && viewModel.ReturnResult is EpdResult vmEpdResult2)
                    {
                        epdResult2.Hp10TotalDose = vmEpdResult2.Hp10TotalDose;
                        epdResult2.Hp10PeakRate = vmEpdResult2.Hp10PeakRate;
                        epdResult2.Hp10PeakTime = vmEpdResult2.Hp10PeakTime;
                        epdResult2.Hp07TotalDose = vmEpdResult2.Hp07TotalDose;
                        epdResult2.Hp07PeakRate = vmEpdResult2.Hp07PeakRate;
                        epdResult2.Hp07PeakTime = vmEpdResult2.Hp07PeakTime;
                        epdResult2.Hp10DoseAlarm = vmEpdResult2.Hp10DoseAlarm;
                        epdResult2.Hp10RateOnAlarm = vmEpdResult2.Hp10RateOnAlarm;
                        epdResult2.Hp10RateOffAlarm = vmEpdResult2.Hp10RateOffAlarm;
                        epdResult2.Hp10RateOnWarning = vmEpdResult2.Hp10RateOnWarning;
                        epdResult2.Hp10RateOffWarning = vmEpdResult2.Hp10RateOffWarning;
                        epdResult2.Hp07DoseAlarm = vmEpdResult2.Hp07DoseAlarm;
                        epdResult2.Hp07RateOnAlarm = vmEpdResult2.Hp07RateOnAlarm;
                        epdResult2.Hp07RateOffAlarm = vmEpdResult2.Hp07RateOffAlarm;
                    }
                    else if (record.ReturnResult is NeutronEpdResult neutronEpdResult && viewModel.ReturnResult is NeutronEpdResult vmNeutronEpdResult)
                    {
                        neutronEpdResult.HpGPlusNDoseAlarm = vmNeutronEpdResult.HpGPlusNDoseAlarm;
                        neutronEpdResult.HpGDose = vmNeutronEpdResult.HpGDose;
                        neutronEpdResult.HpGPeakRate = vmNeutronEpdResult.HpGPeakRate;
                        neutronEpdResult.HpGPeakTime = vmNeutronEpdResult.HpGPeakTime;
                        neutronEpdResult.HpNDose = vmNeutronEpdResult.HpNDose;
                        neutronEpdResult.HpNPeakRate = vmNeutronEpdResult.HpNPeakRate;
                        neutronEpdResult.HpNPeakTime = vmNeutronEpdResult.HpNPeakTime;
                        neutronEpdResult.HpGDoseAlarm = vmNeutronEpdResult.HpGDoseAlarm;
                        neutronEpdResult.HpGRateOnAlarm = vmNeutronEpdResult.HpGRateOnAlarm;
                        neutronEpdResult.HpGRateOffAlarm = vmNeutronEpdResult.HpGRateOffAlarm;
                        neutronEpdResult.HpGRateOnWarning = vmNeutronEpdResult.HpGRateOnWarning;
                        neutronEpdResult.HpNDoseAlarm = vmNeutronEpdResult.HpNDoseAlarm;
                        neutronEpdResult.HpNRateOnAlarm = vmNeutronEpdResult.HpNRateOnAlarm;
                        neutronEpdResult.HpNRateOffAlarm = vmNeutronEpdResult.HpNRateOffAlarm;
                    }
                }

                // One save commits either the insert or the in-place edits, including those on the
                // loaded ReturnResult.
                db.SaveChanges();
            });
        }


        /// <summary>
        /// A record counts as issued when DateIssued is set and DateReturned is not. Here there is
        /// no zone or asset-kind restriction.
        /// </summary>
        [HttpPost]
        public ApiResponse<ObservableResponse<IssueReturnRecord>> GetIssuedRecords(ApiObservableGetter getter)
        {
            return base.GetManyWhere(getter, m => m.DateIssued.HasValue && !m.DateReturned.HasValue);
        }

        [HttpPost]
        public ApiResponse<ObservableResponse<IssueReturnRecord>> GetIssuedRecordsForZone(ApiObservableGetter getter)
        {
            // An empty EntityId means no zone filter, and any other value must equal the record's
            // ZoneId. Both branches keep only records whose asset is absent or is a Sensor.
            if (getter.EntityId != Guid.Empty)
            {
                return base.GetManyWhere(getter, m => (m.Asset == null || m.Asset is Sensor) && m.DateIssued.HasValue && !m.DateReturned.HasValue && (m.ZoneId == getter.EntityId));
            }
            return base.GetManyWhere(getter, m => (m.Asset == null || m.Asset is Sensor) && m.DateIssued.HasValue && !m.DateReturned.HasValue);
        }

        /// <summary>
        /// Reports whether an asset found by type and serial number is out, and whether it may be
        /// issued. Not-found and disabled cases come back as an IssueReturnInfo with IsValid false
        /// and a localized message rather than as an exception. The checks run in this order:
        /// existence, then an existing record, then enabled state.
        /// </summary>
        [HttpPost]
        public ApiResponse GetIssueReturnInfo(Guid sensorTypeId, string serialNo, int? issueCount)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // The query is only composed here. Any and the later FirstOrDefault each run it
                // against the database.
                var sensorsWithSerialNo = db.Assets.Where(m => m.AssetTypeId == sensorTypeId && m.SerialNo == serialNo);

                var issueReturnInfo = new IssueReturnInfo { SerialNo = serialNo };

                if (!sensorsWithSerialNo.Any())
                {
                    issueReturnInfo.IsValid = false;
                    issueReturnInfo.Message = string.Format(LocalizedText.IssueReturnRecordsController_MessageFormat_CantFindSensorWithSerialNo, serialNo);
                    return issueReturnInfo;
                }

                var issueReturnForSerialNo = issueReturnManager.GetIssueReturnRecord((Guid?)sensorTypeId, serialNo, issueCount);

                // A record from the manager is reported as issued and valid, together with its
                // IssueResult. The enabled check is then skipped. The null-forgiving Asset assumes
                // the returned record has its asset loaded.
                if (issueReturnForSerialNo != null)
                {
                    issueReturnInfo.SensorId = issueReturnForSerialNo.Asset!.ID;
                    issueReturnInfo.Record = issueReturnForSerialNo;
                    issueReturnInfo.IsIssued = true;
                    issueReturnInfo.IsValid = true;
                    issueReturnInfo.IssueResult = issueReturnForSerialNo.IssueResult;

                    return issueReturnInfo;
                }

                // Several assets can share a type and serial number. Descending on IsEnabled puts
                // enabled ones first, so a disabled asset is chosen only when all matches are
                // disabled. The earlier Any check is what makes sensor non-null here.
                var sensor = sensorsWithSerialNo.OrderByDescending(m => m.IsEnabled).FirstOrDefault();
                issueReturnInfo.SensorId = sensor!.ID;
                issueReturnInfo.IsIssued = false;

                if (!sensor.IsEnabled)
                {
                    issueReturnInfo.IsValid = false;
                    issueReturnInfo.Message = string.Format(LocalizedText.IssueReturnRecordsController_MessageFormat_SensorHasBeenDisabled, sensor.GetDisplayName());
                    return issueReturnInfo;
                }

                issueReturnInfo.IsValid = true;
                return issueReturnInfo;
            });
        }

        /// <summary>
        /// Follows the same flow as GetIssueReturnInfo but is keyed by asset ID. Find returns null
        /// for an unknown ID, which leaves SerialNo null and gives an invalid result with a plain
        /// message.
        /// </summary>
        [HttpPost]
        public ApiResponse GetIssueReturnInfoById(Guid assetId, int? issueCount)
        {
            return ApiResponseBuilder.Create(() =>
            {
                var asset = db.Assets.Find(assetId);

                var issueReturnInfo = new IssueReturnInfo { SerialNo = asset?.SerialNo };

                if (asset is null)
                {
                    issueReturnInfo.IsValid = false;
                    issueReturnInfo.Message = $"Couldn't find asset with the id {assetId}";
                    return issueReturnInfo;
                }

                var issueReturnForSerialNo = issueReturnManager.GetIssueReturnRecord(assetId, issueCount);

                if (issueReturnForSerialNo != null)
                {
                    issueReturnInfo.SensorId = issueReturnForSerialNo.Asset!.ID;
                    issueReturnInfo.Record = issueReturnForSerialNo;
                    issueReturnInfo.IsIssued = true;
                    issueReturnInfo.IsValid = true;
                    issueReturnInfo.IssueResult = issueReturnForSerialNo.IssueResult;

                    return issueReturnInfo;
                }

                issueReturnInfo.SensorId = asset.ID;
                issueReturnInfo.IsIssued = false;

                if (!asset.IsEnabled)
                {
                    issueReturnInfo.IsValid = false;
                    issueReturnInfo.Message = string.Format(LocalizedText.IssueReturnRecordsController_MessageFormat_SensorHasBeenDisabled, asset.GetDisplayName());
                    return issueReturnInfo;
                }

                issueReturnInfo.IsValid = true;
                return issueReturnInfo;
            });
        }

        /// <summary>
        /// Works as a dry run of Issue. The manager applies the issue to the context and
        /// ValidateChanges checks the pending changes, but nothing is saved here.
        /// </summary>
        [HttpPost]
        public ApiResponse CheckCanIssue(IssueReturnRecord viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                issueReturnManager.Issue(viewModel);
                db.Validator.ValidateChanges();
            });
        }

        /// <summary>
        /// The alternate zone applies to every record in the request. A single record can produce
        /// several check results, so they are appended with AddRange and returned as one flat list.
        /// </summary>
        [HttpPost]
        public ApiResponse CheckCanReturn(NewReturnRequest newReturnRequest)
        {
            return ApiResponseBuilder.Create(() =>
            {
                var returnCheckResults = new List<ReturnCheckResult>();
                foreach (var record in newReturnRequest.Records)
                {
                    var multiplexResults = issueReturnManager.CheckCanReturn(record, newReturnRequest.AlternateZoneId);

                    returnCheckResults.AddRange(multiplexResults);
                }

                return returnCheckResults;
            });
        }

        /// <summary>
        /// Returns null when the asset is missing or disabled, or has no records. Each record is
        /// ranked by the later of its two dates, with a missing date counting as MinValue. For
        /// example, issued at 09:00 and returned at 12:00 ranks at 12:00, while issued at 10:00
        /// with no return ranks at 10:00.
        /// </summary>
        [HttpPost]
        public ApiResponse GetLatestIssueReturnRecord(Guid assetId)
        {
            return ApiResponseBuilder.Create(() =>
            {
                IssueReturnRecord? latestRecord = null;

                var sensor = db.Assets.FirstOrDefault(m => m.ID == assetId && m.IsEnabled);

                if (sensor is not null)
                {
                    var recordsForSensor = db.IssueReturnRecords.Where(m => m.AssetId == sensor.ID);
                    latestRecord = recordsForSensor.OrderByDescending(
                        m => ((m.DateIssued ?? DateTimeOffset.MinValue) > (m.DateReturned ?? DateTimeOffset.MinValue) ?
                        m.DateIssued : m.DateReturned)).FirstOrDefault();
                }
                
                return latestRecord;
            });
        }

        /// <summary>
        /// Stores a return-only record stamped with the server's UTC time, which replaces any date
        /// from the client. Scope is set and validated after the record is added. If validation
        /// throws, SaveChanges is not reached and nothing is stored. The saved record is returned.
        /// </summary>
        [HttpPost]
        public ApiResponse CheckInEpd(IssueReturnRecord viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                var now = DateTimeOffset.UtcNow;
                viewModel.DateReturned = now;
                viewModel.Type = IssueReturnRecordType.ReturnOnly;
                db.IssueReturnRecords.Add(viewModel);
                issueReturnManager.SetAndValidateScope(viewModel);
                db.SaveChanges();
                return viewModel;
            });
        }

        /// <summary>
        /// Follows the same steps as CheckInEpd, but the record is typed AlarmUpdate.
        /// </summary>
        [HttpPost]
        public ApiResponse AlarmUpdateEpd(IssueReturnRecord viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                var now = DateTimeOffset.UtcNow;
                viewModel.DateReturned = now;
                viewModel.Type = IssueReturnRecordType.AlarmUpdate;
                db.IssueReturnRecords.Add(viewModel);
                issueReturnManager.SetAndValidateScope(viewModel);
                db.SaveChanges();
                return viewModel;
            });
        }

        /// <summary>
        /// Returns the records through the manager. Data is filled only when exactly one record
        /// comes back; with more records the response data stays null.
        /// </summary>
        [HttpPost]
        public ApiResponse Return(NewReturnRequest request)
        {
            return ApiResponseBuilder.Create(() =>
            {
                ReturnResponse response = null;

                // A record without its own reason takes the request-level reason, so an empty or
                // null per-record reason never overrides the shared one.
                foreach (var record in request.Records)
                {
                    if (string.IsNullOrEmpty(record.Reason))
                    {
                        record.Reason = request.Reason;
                    }
                }

                // All records must belong to one user. Null counts as a distinct value, so one
                // record for a user plus one with no user gives a count of 2 and is rejected.
                if (request.Records.Select(r => r.UserId).Distinct().Count() > 1)
                {
                    throw new NotSupportedException(LocalizedText.IssueReturnRecordsController_Exception_NotPossibleToGroupReturnAssetAcrossUsers);
                }

                var records = issueReturnManager.ReturnRange(request.Records, request.AlternateZoneId, request.Omissions);

                // For a single returned record, the user's yearly dose summary is taken for the
                // year of the return date, along with the user's yearly dose limit. Both stay null
                // when the record has no user. DateReturned.Value relies on ReturnRange having set
                // the return date.
                if (records.Count == 1)
                {
                    var record = records.First();

                    response = new ReturnResponse
                    {
                        IssueReturnRecord = record,
                        AnnualDose = record.User != null ? this.db.DosePeriodSummaries.GetYearlySummary(record.DateReturned.Value, record.User.ID) : null,
                        DoseLimit = record.User != null ? this.db.DoseLimits.FirstOrDefault(m => m.ID == record.User.YearDoseLimitId) : null
                    };
                }

                return response;
            });
        }

        /// <summary>
        /// Builds one IssueOnly record per asset, all sharing one activity, zone and user. Explicit
        /// IDs take precedence over the nested objects. Non-empty AssetIds are used before Assets,
        /// which must then be non-null. IssueRange processes the whole batch before a single
        /// SaveChanges commits it.
        /// </summary>
        [HttpPost]
        public ApiResponse NewIssueProcess(NewIssueRequest request)
        {
            return ApiResponseBuilder.Create(() =>
            {
                var records = request.AssetIds is { } && request.AssetIds.Any()
                    ? request.AssetIds.Select(m => new IssueReturnRecord
                    {
                        AssetId = m,
                        ActivityId = request.ActivityId ?? request.Activity?.ID,
                        ZoneId = request.ZoneId ?? request.Zone?.ID,
                        UserId = request.UserId ?? request.User?.ID,
                        Type = IssueReturnRecordType.IssueOnly
                    }).ToArray()
                    : request.Assets.Select(asset => new IssueReturnRecord
                    {
                        AssetId = asset.ID,
                        ActivityId = request.ActivityId ?? request.Activity?.ID,
                        ZoneId = request.ZoneId ?? request.Zone?.ID,
                        UserId = request.UserId ?? request.User?.ID,
                        Type = IssueReturnRecordType.IssueOnly
                    }).ToArray();

                issueReturnManager.IssueRange(records);
                db.SaveChanges();
            });
        }

        /// <summary>
        /// Issues one record and saves it. This is the same manager call that CheckCanIssue only
        /// validates.
        /// </summary>
        [HttpPost]
        public ApiResponse Issue(IssueReturnRecord viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                issueReturnManager.Issue(viewModel);
                db.SaveChanges();
            });
        }

        /// <summary>
        /// Exports only completed records, meaning both dates and an asset are present. The filter
        /// predicate is applied first. AssetType and ReturnResult are loaded for the dose columns,
        /// and the query is handed to the result unmaterialized.
        /// </summary>
        [HttpPost, HttpGet]
        public IssueReturnCsvResult DownloadDoseCsv(IssueReturnIndexFilter filter)
        {
            var predicate = filter.GetExpression();

            var records = db.IssueReturnRecords.Include(m => m.Asset).Include(m => m.Asset.AssetType).Include(m => m.User).Include(m => m.Activity).Include(m => m.ReturnResult).
                Where(predicate).Where(m => m.DateIssued != null && m.DateReturned != null && m.AssetId != null);

            // The range runs from the filter's From to its To, or to the current UTC time when To
            // is missing, and both dates are formatted in the client's local time.
            var filename = $"Dose Records {HttpContext.ToClientLocalTime(filter.From):yyyy-MM-dd} to {HttpContext.ToClientLocalTime(filter.To ?? DateTime.UtcNow):yyyy-MM-dd}.csv";
            var resultClass = new IssueReturnCsvResult(records, this.authcontext, tableStorage, filename, true);
            return resultClass;
        }

        [HttpPost, HttpGet]
        public CsvResult2 DownloadIssueReturnCsv(IssueReturnIndexFilter filter)
        {
            // One row per record, open ones included, in the order they were issued.
            var records = db.IssueReturnRecords.Include(m => m.Asset).Include(m => m.User).Include(m => m.IssuedBy).Include(m => m.ReturnedBy).Include(m => m.Activity).Include(m => m.Zone)
                .Where(filter.GetExpression()).AsEnumerable().OrderBy(m => m.DateIssued).ToList();

            // Display settings and culture are read once and shared by every column and cell.
            var displaySettings = DisplaySettings.GetDisplaySettings(this.authcontext);
            var culture = HttpContext.GetCultureInfo();
            // A column reads a path of properties from the record, e.g. "Asset.SerialNo".
            CsvColumn Column(string path)
            {
                // Walks the path one property at a time, with type moving to each property's type
                // so the next name resolves on it. For example, "User.LastName" resolves User on
                // IssueReturnRecord, then LastName on User's type. An unknown name throws, because
                // GetProperty's null result is dereferenced.
                var type = typeof(IssueReturnRecord);
                return new CsvColumn(HttpContext, displaySettings, path.Split('.').Select(name => { var property = type.GetProperty(name)!; type = property.PropertyType; return property; }).ToArray());
            }
            // Each path becomes one column. Headers must be distinct, because the ToDictionary
            // below throws on a duplicate key.
            var columns = new[] { "Type", "Asset.SerialNo", "User.UserNumber", "User.FirstName", "User.LastName", "Activity.ActivityCode", "Zone.Name", "DateIssued", "IssuedBy.UserNumber", "DateReturned", "ReturnedBy.UserNumber" }
                .Select(Column);

            // Named as the dose records are, in the client's local time.
            var filename = $"Issue Return Records {HttpContext.ToClientLocalTime(filter.From):yyyy-MM-dd} to {HttpContext.ToClientLocalTime(filter.To ?? DateTime.UtcNow):yyyy-MM-dd}.csv";
            // Each column maps to the values of every record in the list built above, formatted
            // for the client's culture. The records are already materialized, so no column queries
            // the database again.
            return new CsvResult2(columns.ToDictionary(column => column.Header, column => records.Select(record => column.GetDisplayValue(record, culture))), filename);
        }

        /// <summary>
        /// A logger is obtained from LogHelper on each access rather than being stored.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<IssueReturnRecordsController>();

        private readonly IAuthContext authcontext;

        private readonly ITableStorage tableStorage;

        private readonly IssueReturnManager issueReturnManager;

        private readonly BatchMoveRecordManager batchMoveRecordManager;
    }
}
