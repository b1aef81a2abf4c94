/*
 * Issues assets to users and takes them back by creating and closing IssueReturnRecord rows in a
 * shared CoreDbContext. On issue, the record's related entities are loaded and the enabled issue
 * checks are run. Each failing check on a sensor writes a DosimetryEvent for its matching triggers
 * before the issue is refused. The new record is only added to the context, not saved. On return,
 * the open record is found, validated and put through return checks, minus any the caller omits.
 * The batch move and record are then saved per asset, and return events are raised for sensors.
 * CheckCanReturn runs the same checks without throwing, so its results can be passed back to
 * ReturnRange as omissions.
 */
namespace QualaNor.Modules.IssueReturn.Helpers
{
    #region Using Statements

    #region MVC

    using Microsoft.AspNetCore.Http;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.Extensions.Logging;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections;
    using Microsoft.Linq.Translations;
    using System.Linq.Expressions;
    using Microsoft.EntityFrameworkCore.ChangeTracking;

    #endregion

    #region Framework
    
    using QualaNor.Authentication;
    using QualaNor.Core.Database;
    using QualaNor.Core.DbModels;
    using QualaNor.Client.Shared.Helpers;
    using QualaNor.SensorTypes;
    using QualaNor.Core.Classes;
    using QualaNor.SensorTypes.Epd.Abstractions;
    using QualaNor.Core.DbModels.Abstract;
    using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
    using QualaNor.Core.Notifications;
    using QualaNor.Modules.IssueReturn.Validation.IssueChecks;
    using QualaNor.Core.DbModels.EventTriggers;
    using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
    using QualaNor.Modules.IssueReturn.Extensions;
    using QualaNor.Modules.IssueReturn.RcaAccess;
    using QualaNor.Core.Extensions;
    using QualaNor.Modules.IssueReturn.Controllers;
    using SharedLocalizedText = QualaNor.Client.Shared.Resources.BraviTra.LocalizedText;
    using QualaNor.Core.DbModels.EventTriggers.ReturnChecks.Interfaces;
    using Sylenix;
    using Sylenix.Linq;
    using Sylenix.Logging;
    using QualaNor.Modules.IssueReturn.Resources;

    #endregion

    #endregion
    public class IssueReturnManager
    {
        /// <summary>
        /// Shared by every method here. AddReturnRecord switches its IncludeDeleted flag on for the
        /// duration of a return, so any other query run during that step also sees deleted rows.
        /// </summary>
        private readonly CoreDbContext db;
        private readonly IHttpContextAccessor httpContextAccessor;
        private readonly BatchMoveRecordManager batchMoveRecordManager;
        private readonly IssueCheckResolver issueCheckResolver;
        /// <summary>
        /// Injected return checks. GetReturnChecks leaves out the ones that are ReturnCheck
        /// instances, but GenerateReturnEvent searches the whole set when a trigger names a check
        /// by type.
        /// </summary>
        private readonly IEnumerable<IReturnCheck> returnChecks;

        /// <summary>
        /// Resolved on every access rather than cached. Messages go to the logger keyed on
        /// IssueReturnRecordsController, not on this class.
        /// </summary>
        private static ILogger log { get { return LogHelper.GetLogger<IssueReturnRecordsController>(); } }

        public IssueReturnManager(CoreDbContext dbContext, BatchMoveRecordManager batchMoveRecordManager, IHttpContextAccessor httpContextAccessor, IssueCheckResolver issueCheckResolver, IEnumerable<IReturnCheck> returnChecks)
        {
            db = dbContext;
            this.httpContextAccessor = httpContextAccessor;
            this.batchMoveRecordManager = batchMoveRecordManager;
            this.issueCheckResolver = issueCheckResolver;
            this.returnChecks = returnChecks;
        }

        /// <summary>
        /// Runs the same check set as a real return but collects failures instead of throwing. Each
        /// failure carries the check's full type name and the record's AssetId. Those two keys are
        /// exactly what ReturnRange and AddReturnRecord match on when these results come back as
        /// omissions. Passing checks produce nothing, so an empty result means the return would
        /// pass its checks.
        /// </summary>
        public IReadOnlyCollection<ReturnCheckResult> CheckCanReturn(IssueReturnRecord issueReturnRecord, Guid? alternateZoneId = null)
        {
            var returnCheckResults = new List<ReturnCheckResult>();

            var parameters = GetReturnCheckParameters(issueReturnRecord, alternateZoneId);
            // GetReturnChecks also overwrites issueReturnRecord.Asset with the asset loaded from
            // db, as a side effect.
            var checks = GetReturnChecks(issueReturnRecord);

            foreach (var check in checks)
            {
                var result = check.CheckCanReturn(db, parameters);

                if (result.Result == PassOrFail.Fail)
                {
                    returnCheckResults.Add(new ReturnCheckResult()
                    {
                        ReturnCheckTypeName = check.GetType().FullName,
                        ReturnCheckDisplayName = check.GetType().GetDisplayName(),
                        FailureMessage = result.FailureMessage,
                        AssetId = issueReturnRecord.AssetId
                    });
                }
            }

            return returnCheckResults;
        }

        public void Issue(IssueReturnRecord issueReturnRecord)
        {
            // Wraps the single record in a one-element array so single and batch issues share one
            // path.
            IssueRange([issueReturnRecord]);
        }

        public void IssueRange(IssueReturnRecord[] issueReturnRecords)
        {
            // Records are handled in order. The first failure is logged and rethrown, so records
            // issued before it stay added to the context and the later ones are never tried.
            foreach (var viewModel in issueReturnRecords)
            {
                try
                {
                    AddIssueRecord(viewModel);
                }
                catch (Exception ex)
                {
                    log.Error(m => m("Failed to issue asset. ({0})", viewModel.ToDebugString()), ex);
                    throw;
                }
            }
        }

        public IssueReturnRecord Return(IssueReturnRecord viewModel)
        {
            // ReturnRange yields exactly one record per input, so Single only fails if the return
            // itself throws first.
            return ReturnRange([viewModel]).Single();
        }

        /// <summary>
        /// Returns each view model in turn and saves after each one, so a failure on a later asset
        /// leaves earlier returns already committed. Omissions are split per asset by AssetId. A
        /// failure recorded for one asset therefore never skips a check for another asset in the
        /// same batch.
        /// </summary>
        public IReadOnlyCollection<IssueReturnRecord> ReturnRange(IssueReturnRecord[] viewModels, Guid? alternateZoneId = null, IReadOnlyCollection<ReturnCheckResult>? omissions = null)
        {
            var issueReturnRecords = new List<IssueReturnRecord>();

            foreach (var viewModel in viewModels)
            {
                // With no omissions given this stays null, and AddReturnRecord then treats no
                // check as omitted.
                var omittedChecks = omissions?.Where(m => m.AssetId == viewModel.AssetId)?.ToArray();
                IssueReturnRecord issueReturnRecord;

                try
                {
                    issueReturnRecord = AddReturnRecord(viewModel, omittedChecks, alternateZoneId);
                }
                catch (Exception ex)
                {
                    log.Error(m => m("Failed to return asset. ({0})", viewModel.ToDebugString()), ex);
                    throw;
                }

                issueReturnRecords.Add(issueReturnRecord);

                // The batch move is added before SaveChanges, so it is committed together with the
                // closed record.
                CreateBatchMoveRecord(issueReturnRecord, alternateZoneId);

                db.SaveChanges();
                
                // Loads the Asset navigation explicitly so that the Sensor type test below sees
                // the stored asset.
                db.Entry(issueReturnRecord).Reference(m => m.Asset)
                    .Load();

                if (issueReturnRecord.Asset is Sensor sensor)
                {
                    // After an electronic return the sensor's settings are marked out of sync.
                    // Manual returns leave the flag unchanged.
                    if (issueReturnRecord.Type == IssueReturnRecordType.Electronic)
                        sensor.SettingsInSync = false;
                    // Events are raised only after the save, because they copy the record's ID and
                    // dates.
                    GenerateReturnEvent(issueReturnRecord, alternateZoneId);
                }
            }

            return issueReturnRecords;
        }

        /// <summary>
        /// Finds the record to close, rejects invalid returns, copies the return fields onto it,
        /// runs the return checks, and validates scope. Any failure throws
        /// InvalidOperationException with a localized or check-supplied message. The record is not
        /// saved here; ReturnRange saves it.
        /// </summary>
        private IssueReturnRecord AddReturnRecord(IssueReturnRecord viewModel, IReadOnlyCollection<ReturnCheckResult>? omissions = null, Guid? alternateZoneId = null)
        {
            IssueReturnRecord issueReturnRecord = null;

            try
            {
                // We need these to be available for this step.
                db.IncludeDeleted = true;

                log.Info(l => l("Returning asset... ({0})", viewModel.ToDebugString()));


                if (viewModel.Type == IssueReturnRecordType.Electronic)
                {
                    // An electronic return first looks for the record by the view model's own ID
                    // and only then falls back to any open record for the asset. A manual return
                    // always searches by asset and the EPD issue count taken from its return
                    // result.
                    var savedRecord = db.IssueReturnRecords.SingleOrDefault(m => m.ID == viewModel.ID);
                    if(savedRecord != null)
                    {
                        issueReturnRecord = savedRecord;
                    }else
                        issueReturnRecord = GetIssueReturnRecord(viewModel.AssetId, null);
                }
                else
                     issueReturnRecord = GetIssueReturnRecord(viewModel.AssetId, (viewModel.ReturnResult as BaseEpdResult)?.IssueCount);

                // When nothing matches, a return that carries an EPD result becomes a new record
                // by itself. Any other return is refused because the asset was never issued.
                if (issueReturnRecord == null)
                {
                    if ((viewModel.ReturnResult as BaseEpdResult) == null)
                        throw new InvalidOperationException(CustomResourceManager.GetCustomResourceOrDefault(nameof(SharedLocalizedText.IssueReturnRecordsController_Exception_SensorNotIssued), typeof(SharedLocalizedText)));

                    // The view model becomes the tracked record, so the field copies below assign
                    // its values to itself.
                    issueReturnRecord = viewModel;

                    db.IssueReturnRecords.Add(issueReturnRecord);
                }

                // Also catches closed records found by issue count in GetIssueReturnRecord.
                // Submitting the same EPD result twice therefore fails here with the
                // already-returned message.
                if (issueReturnRecord.DateReturned != null)
                    throw new InvalidOperationException(CustomResourceManager.GetCustomResourceOrDefault(nameof(SharedLocalizedText.IssueReturnRecordsController_Exception_RecordAlreadyReturned), typeof(SharedLocalizedText)));

                // An existing electronic record that was issued cannot be closed by a manual
                // return.
                if (issueReturnRecord.Type == IssueReturnRecordType.Electronic && viewModel.Type == IssueReturnRecordType.Manual)
                    if (issueReturnRecord.DateIssued != null)
                        throw new InvalidOperationException(CustomResourceManager.GetCustomResourceOrDefault(nameof(SharedLocalizedText.IssueReturnRecordsController_Exception_RecordManuallyIssued), typeof(SharedLocalizedText)));

                // With no user on the view model, the stored record keeps whatever user it already
                // has. With a user, it must match the stored one, unless the stored record has
                // none.
                if (viewModel.UserId != null)
                {
                    if (issueReturnRecord.UserId != null && issueReturnRecord.UserId != viewModel.UserId)
                        throw new InvalidOperationException(CustomResourceManager.GetCustomResourceOrDefault(nameof(SharedLocalizedText.IssueReturnRecordsController_Exception_SensorReturnedByDifferentPerson), typeof(SharedLocalizedText)));

                    var user = db.Users.Single(m => m.ID == viewModel.UserId);

                    issueReturnRecord.User = user;
                    issueReturnRecord.UserId = user.ID;
                }

                // Single throws if the asset ID does not exist, which stops the return before
                // anything is changed.
                var asset = db.Assets.Single(m => m.ID == viewModel.AssetId);

                // A return without a date is stamped with the current UTC time, and that time is
                // also what CreateBatchMoveRecord uses for the issue period.
                var dateReturned = viewModel.DateReturned ?? DateTimeOffset.UtcNow;

                issueReturnRecord.ReturnResult = viewModel.ReturnResult;
                issueReturnRecord.DateReturned = dateReturned;
                issueReturnRecord.Type = viewModel.Type;
                issueReturnRecord.Reason = viewModel.Reason;
                issueReturnRecord.KioskReturnZoneId = viewModel.KioskReturnZoneId;

                // ReturnedById is recorded only for electronic returns made under a user login.
                if (viewModel.Type == IssueReturnRecordType.Electronic && db.Auth.AccessType == AccessType.User)
                {
                    issueReturnRecord.ReturnedById = db.Auth.Id;
                }

                var checks = GetReturnChecks(issueReturnRecord);

                // Omissions are matched by check type name. Omitting one failure therefore skips
                // every check of that type, including trigger-supplied checks of the same class.
                var omittedCheckNames = omissions?.Select(m => m.ReturnCheckTypeName)?.ToArray() ?? Array.Empty<string>();
                var returnCheckParameters = GetReturnCheckParameters(issueReturnRecord, alternateZoneId);

                (CheckResult checkResult, IReturnCheck check)[] checkResults = checks
                    .Where(m => !omittedCheckNames.Contains(m.GetType().FullName))
                    .Select((check) => (checkResult: check.CheckCanReturn(db, returnCheckParameters), check))
                    .Where(m => m.checkResult.Result == PassOrFail.Fail)
                    .ToArray();

                // Every remaining check has already run, because of the ToArray call above. One
                // failing check's message becomes the exception text.
                if (checkResults.Any(out var checkWithFailResult))
                    throw new InvalidOperationException(checkWithFailResult.checkResult.FailureMessage);

                // Scope is checked only after the return checks pass, and it assigns the record's
                // FacilityId and CustomerId.
                SetAndValidateScope(issueReturnRecord);
                log.Info(m => m("Returned asset. ({0})", viewModel.ToDebugString()));
            }
            finally
            {
                // Always resets to false, including when a validation above throws, so later
                // queries on the shared context stop seeing deleted rows.
                db.IncludeDeleted = false;
            }
            return issueReturnRecord;
        }

        /// <summary>
        /// Validates and adds one issue record. The record is added to db without being saved here,
        /// so the caller's save is what commits it. Any failing issue check blocks the issue, but
        /// its events are written first.
        /// </summary>
        private void AddIssueRecord(IssueReturnRecord viewModel)
        {
            log.Info(l => l("Issuing asset... ({0})", viewModel.ToDebugString()));

            // The same issue time feeds the checks, the events and the stored record.
            var dateIssued = viewModel.DateIssued ?? DateTimeOffset.UtcNow;
            // Falls back to default display settings when none exist for the current auth.
            var displaySettings = DisplaySettings.GetDisplaySettings(db.Auth) ?? new DisplaySettings();

            // Check if this record already exists in the DB
            if (db.IssueReturnRecords.Any(m => m.ID == viewModel.ID))
                throw new InvalidOperationException(CustomResourceManager.GetCustomResourceOrDefault(nameof(SharedLocalizedText.IssueReturnRecordsController_Exception_SensorReturnedRecommendOneAtATime), typeof(SharedLocalizedText)));

            // Loads asset states and probe states up front for the issue checks. Single throws
            // when the asset ID does not exist.
            var asset = db.Assets
                .Include(m => m.States)
                    .ThenInclude(m => m.State)
                .Include(m => m.Probe!.States)
                    .ThenInclude(m => m.State)
                .Single(m => m.ID == viewModel.AssetId);

            // Include properties for the issue check parameters
            var issueCheckParameters = new IssueCheckParameters()
            {
                IssueResult = viewModel.IssueResult,
                DateIssued = dateIssued,
                DisplaySettings = displaySettings,

                Asset = asset,
                Activity = viewModel.ActivityId == null ? null : db.Activities.Include(m => m.SensorSettings)
                    .Include(m => m.RequiredQualificationTypes)
                    .Single(m => m.ID == viewModel.ActivityId),
                User = viewModel.UserId == null ? null : db.Users
                    .Include(m => m.YearDoseLimit)
                    .Include(m => m.QuarterDoseLimit)
                    .Include(m => m.MonthDoseLimit)
                    .Include(m => m.DayDoseLimit)
                    .Single(m => m.ID == viewModel.UserId),
                Zone = viewModel.ZoneId == null ? null : db.Zones
                    .Single(m => m.ID == viewModel.ZoneId),
                KioskIssueZone = viewModel.KioskIssueZoneId == null ? null : db.Zones
                    .Single(m => m.ID == viewModel.KioskIssueZoneId),
                KioskReturnZone = viewModel.KioskReturnZoneId == null ? null : db.Zones
                    .Single(m => m.ID == viewModel.KioskReturnZoneId),
                IsTransfer = viewModel.IsTransfer,
                IsTaskTransfer = viewModel.IsTaskTransfer,
                ClientTimeZone = httpContextAccessor.HttpContext.GetClientTimeZone(),
                Type = viewModel.Type
            };

            // Only the checks the resolver reports as enabled are evaluated; all of them run
            // before any failure is acted on.
            var enabledIssueChecks = issueCheckResolver.GetEnabledIssueChecks();

            // Evaluate issue checks
            (CheckResult checkResult, IIssueCheck check)[] checkResults = enabledIssueChecks
                .Select((check) => (checkResult: check.CheckCanIssue(db, issueCheckParameters), check))
                .Where(m => m.checkResult.Result == PassOrFail.Fail)
                .ToArray();

            // Events are produced only for sensors. Each failed check creates one event for every
            // IssueEventTrigger for this sensor whose IssueCheckTypeName equals the check's full
            // type name. With two failed checks and one trigger for each, two events result.
            if (asset is Sensor sensor)
            {
                // Produce events for failed checks
                foreach (var (checkResult, check) in checkResults)
                {
                    var triggers = db.EventTriggers.ForSensor(sensor).OfType<IssueEventTrigger>()
                        .Where(m => m.IssueCheckTypeName == check.GetType().FullName);

                    foreach (var trigger in triggers)
                    {
                        // A separate context with the same auth saves each event immediately, so
                        // the events persist even though the issue then throws and db's pending
                        // changes are never saved.
                        using (var coreDb = new CoreDbContext(db.Auth))
                        {
                            var eventName = trigger.GetDisplayName();

                            var dosimetryEvent = new DosimetryEvent()
                            {
                                DomainId = issueCheckParameters.Asset.DomainId,
                                CustomerId = issueCheckParameters.Asset.CustomerId,
                                FacilityId = issueCheckParameters.Asset.FacilityId,
                                Timestamp = issueCheckParameters.DateIssued,
                                Name = eventName,
                                Priority = trigger.Priority,
                                Description = checkResult.FailureMessage,
                                TriggerId = trigger.ID,
                                DateIssued = issueCheckParameters.DateIssued,
                                Type = issueCheckParameters.Type,
                                IssueResult = issueCheckParameters.IssueResult,
                                ActivityId = issueCheckParameters.Activity?.ID,
                                UserId = issueCheckParameters.User?.ID,
                                ZoneId = issueCheckParameters.Zone?.ID,
                                SensorId = issueCheckParameters.Asset?.ID,
                                EventStatus = EventStatus.Active,
                                IsBlocking = trigger.IsBlocking
                            };

                            coreDb.Events.Add(dosimetryEvent);
                            coreDb.SaveChanges();

                            // Notifications are queued only after the event has been saved.
                            NotificationProducer.Instance.QueueNotificationsAsync(dosimetryEvent);
                        }
                    }
                }
            }

            // If any issue check failed, throw a blocking exception
            if (checkResults.Any(out var checkWithFailResult))
                throw new InvalidOperationException(checkWithFailResult.checkResult.FailureMessage);

            // Fills in the record's FacilityId and CustomerId from its user, asset, activity and
            // zone, or throws if they disagree.
            SetAndValidateScope(viewModel);

            viewModel.DateIssued = dateIssued;

            if (viewModel.Type == IssueReturnRecordType.Electronic &&
                db.Auth.AccessType == AccessType.User)
            {
                viewModel.IssuedById = db.Auth.Id;
            }

            // A manual issue marks the sensor's settings as in sync, and an electronic issue marks
            // them out of sync.
            if (asset is Sensor sensor2)
                sensor2.SettingsInSync = viewModel.Type == IssueReturnRecordType.Manual;

            // Only added to the context; nothing in the issue path calls SaveChanges on db.
            db.IssueReturnRecords.Add(viewModel);

            log.Info(l => l("Issued asset... ({0})", viewModel.ToDebugString()));
        }

        /// <summary>
        /// Loads whichever of user, asset, activity and zone the record references, and requires
        /// that they share at most one facility and one customer. For example, a user in facility A
        /// and an asset in facility A give FacilityId A. A user in A with a zone in B throws a
        /// message that lists each entity with its facility. Entities with no facility or customer
        /// are ignored.
        /// </summary>
        public void SetAndValidateScope(IssueReturnRecord record)
        {
            var entities = new ScopeManagedEntity?[]
            {
                record.UserId != null ?
                    db.Users.Include(m => m.Customer)
                        .Include(m => m.Facility)
                        .Single(m => m.ID == record.UserId) :
                    null,
                record.AssetId != null ? 
                    db.Assets.Include(m => m.Customer)
                        .Include(m => m.Facility)
                        .Single(m => m.ID == record.AssetId) :
                    null,
                record.ActivityId != null ?
                    db.Activities.Include(m => m.Customer)
                        .Include(m => m.Facility)
                        .Single(m => m.ID == record.ActivityId) :
                    null,
                record.ZoneId != null ?
                    db.Zones.Include(m => m.Customer)
                        .Include(m => m.Facility)
                        .Single(m => m.ID == record.ZoneId) :
                    null
            };

            // Cast to Guid? makes SingleOrDefault below give null, not an empty Guid, when no
            // entity has a value.
            var distinctFacilityIds = entities.Where(m => m != null && m.FacilityId.HasValue).Select(m => m.FacilityId.Value).Distinct().Cast<Guid?>().ToArray();
            var distinctCustomerIds = entities.Where(m => m != null && m.CustomerId.HasValue).Select(m => m.CustomerId.Value).Distinct().Cast<Guid?>().ToArray();

            // Facility conflicts are reported before customer conflicts, so a record that
            // disagrees on both shows only the facility message.
            if (distinctFacilityIds.Count() > 1)
            {
                var facilities = entities.Where(m => m != null && m.FacilityId.HasValue).Select(m => string.Format(LocalizedText.IssueReturnRecordsController_MessageFormat_EntityBelongsToScope, m, m.Facility)).ToList();
                facilities.Insert(0, LocalizedText.IssueReturnRecordsController_Exception_NotPossibleToIssueAssetAcrossFacilities);
                throw new InvalidOperationException(string.Join(" ", facilities));
            }

            if (distinctCustomerIds.Count() > 1)
            {
                var customers = entities.Where(m => m != null && m.CustomerId.HasValue).Select(m => string.Format(LocalizedText.IssueReturnRecordsController_MessageFormat_EntityBelongsToScope, m, m.Customer)).ToList();
                customers.Insert(0, LocalizedText.IssueReturnRecordsController_Exception_NotPossibleToIssueAssetAcrossCustomers);
                throw new InvalidOperationException(string.Join(" ", customers));
            }

            record.FacilityId = distinctFacilityIds.SingleOrDefault();
            record.CustomerId = distinctCustomerIds.SingleOrDefault();

            // The chosen facility must belong to the chosen customer. If no entity has a customer,
            // CustomerId is null, so a facility owned by any customer throws here.
            if(record.FacilityId != null) {
                var facility = db.Facilities.Single(m => m.ID == record.FacilityId.Value);
                if (facility.CustomerId != record.CustomerId)
                    throw new InvalidOperationException(LocalizedText.IssueReturnRecordsController_Exception_NotPossibleIssueAssetAtOneFacilityForDiffCustomer);
            }
        }

        /// <summary>
        /// Lookup by asset type and serial number for callers that have no asset ID.
        /// </summary>
        internal IssueReturnRecord GetIssueReturnRecord(Guid? assetTypeId, string serialNo, int? issueCount)
        {
            log.Info(m => m("Getting issue/return record for asset of type '{0}' with serial number '{1}' and issue count '{2}'...", assetTypeId, serialNo, issueCount));
            return GetIssueReturnRecord(null, assetTypeId, serialNo, issueCount);
        }

        /// <summary>
        /// Lookup by asset ID; AddReturnRecord uses this overload.
        /// </summary>
        internal IssueReturnRecord GetIssueReturnRecord(Guid? assetId, int? issueCount)
        {
            log.Info(m => m("Getting issue/return record for asset with ID '{0}' and issue count '{1}'...", assetId, issueCount));
            return GetIssueReturnRecord(assetId, null, null, issueCount);
        }

        /// <summary>
        /// Returns the single record matching the asset, or null when none matches, and throws when
        /// more than one does. Which records count as matching depends on whether an EPD issue
        /// count is given.
        /// </summary>
        private IssueReturnRecord GetIssueReturnRecord(Guid? assetId, Guid? assetTypeId, string serialNo, int? issueCount)
        {
            var query = db.IssueReturnRecords.Include(m => m.IssueResult)
                .Include(m => m.Asset)
                .Include(m => m.User)
                .Include(m => m.IssueMoveRecord)
                    .ThenInclude(m => m.BatchMoveRecord)
                .IgnoreMismatchingSerialNos();

            // An asset ID takes priority; type and serial number are used only when it is null.
            var assetQuery = assetId != null ?
                query.Where(m => m.AssetId == assetId) :
                    query.Where(m => m.Asset.AssetTypeId == assetTypeId && m.Asset.SerialNo == serialNo);

            // Open records are those that have been issued but not yet returned.
            var query2 = assetQuery
                        .Where(m => m.DateReturned == null && m.DateIssued != null);

            // Default message for several matches; the closed-match branches below replace it with
            // the issue-count message.
            var error = CustomResourceManager.GetCustomResourceOrDefault(nameof(SharedLocalizedText.IssueReturnRecordsController_Exception_MultipleMatchingIssueReturnRecordsFound), typeof(SharedLocalizedText));

            IQueryable<IssueReturnRecord> multipleRecordsQuery;

            // With an issue count, a closed record of the same count wins first, electronic before
            // manual. Such a match makes AddReturnRecord reject the return as already returned.
            // Only when there is no closed match are open records tried.
            if (issueCount != null)
            {
                var exactElectronicCloseMatches = assetQuery.Where(m => m.Type == (int)IssueReturnRecordType.Electronic
                    && (m.ReturnResult is BaseEpdResult && ((BaseEpdResult)m.ReturnResult).IssueCount == issueCount)
                    && m.DateReturned != null
                    && m.DateIssued != null
                );

                var exactManualCloseMatches = assetQuery.Where(m => (int)m.Type == (int)IssueReturnRecordType.Manual
                    && (m.ReturnResult is BaseEpdResult && ((BaseEpdResult)m.ReturnResult).IssueCount == issueCount)
                    && m.DateReturned != null
                    && m.DateIssued != null
                );

                if (exactElectronicCloseMatches.Any())
                {
                    log.Info(m2 => m2("Found existing closed manual return records with issue count '{0}'.", issueCount));
                    multipleRecordsQuery = exactElectronicCloseMatches;
                    error = CustomResourceManager.GetCustomResourceOrDefault(nameof(SharedLocalizedText.IssueReturnRecordsController_Exception_MultipleMatchingIssueCountRecords), typeof(SharedLocalizedText));
                }
                else if (exactManualCloseMatches.Any())
                {
                    log.Info(m2 => m2("Found existing closed electronic return records with issue count '{0}'.", issueCount));
                    multipleRecordsQuery = exactManualCloseMatches;
                    error = CustomResourceManager.GetCustomResourceOrDefault(nameof(SharedLocalizedText.IssueReturnRecordsController_Exception_MultipleMatchingIssueCountRecords), typeof(SharedLocalizedText));
                }
                else
                {
                    // With no closed match, an open record matches when the count is one past its
                    // issue result's (the EPD counts the issue), or when it is a transfer whose issue
                    // result has it.
                    var exactOpenMatches = query2.Where(m => (m.IssueResult is BaseEpdResult && ((BaseEpdResult)m.IssueResult).IssueCount + 1 == issueCount) 
                        || (m.IsTransfer && (m.IssueResult is BaseEpdResult && ((BaseEpdResult)m.IssueResult).IssueCount == issueCount)));
                    // With no exact open match, the search falls back to open records whose Type
                    // is stored as 1, whatever their issue count.
                    if(!exactOpenMatches.Any()) 
                    { 
                        log.Info(m2 => m2("No exact matches found for issue count '{0}'. Looking for manual open records.", issueCount));
                        multipleRecordsQuery = query2.Where(m => ((int)m.Type == 1));
                    }else
                    {
                        log.Info(m2 => m2("Found exact open matches for issue count '{0}'.", issueCount));
                        multipleRecordsQuery = exactOpenMatches;
                    }
                        
                }
            }
            else
            {
                log.Info(m => m("No issue count provided. Looking for open records."));
                // Without an issue count, any open record for the asset matches.
                multipleRecordsQuery = query2;
            }

            // Count and SingleOrDefault run as separate queries. The count decides between
            // returning null, returning one record, or throwing with the message chosen above.
            var count = multipleRecordsQuery.Count();

            if (count == 0)
            {
                log.Info(m => m("No matching issue/return records found."));
            }
            else if (count == 1)
            {
                log.Info(m => m("Found single matching issue/return record."));
            }
            else
            {
                log.Warn(m => m("Found {0} matching issue/return records.", count));
                throw new InvalidOperationException(error);
            }

            return multipleRecordsQuery.SingleOrDefault();
        }

        /// <summary>
        /// Builds the return check list from the injected checks, minus ReturnCheck instances, plus
        /// the checks attached to this sensor's return triggers. The record's Asset property is
        /// replaced with the stored asset as part of this.
        /// </summary>
        private IReadOnlyCollection<IReturnCheck> GetReturnChecks(IssueReturnRecord record)
        {
            var returnChecks = this.returnChecks
                .Where(m => !(m is ReturnCheck)).ToArray();

            // Only consider additional return checks if it's a sensor.
            record.Asset = db.Assets.Single(m => m.ID == record.AssetId);

            if (record.Asset is Sensor sensor)
            {
                // Triggers without a Check are dropped here; GenerateReturnEvent handles those by
                // type name instead.
                var checks = db.EventTriggers
                    .Include(m => m.SensorType)
                    .Include(m => ((ReturnEventTrigger)m).Check)
                        .ThenInclude(m => ((SensorResultCheck)m).ReturnCheckCriteria)
                    .Include(m => ((ReturnEventTrigger)m).Check)
                        .ThenInclude(m => m.SensorType)
                    .ForSensor(sensor)
                    .OfType<ReturnEventTrigger>().Select(m => m.Check)
                    .Where(m => m != null).ToArray();

                returnChecks = returnChecks.Concat(checks!).ToArray();
            }

            return returnChecks;
        }

        /// <summary>
        /// Raises return events for a record whose Asset is already known to be a Sensor, which the
        /// cast relies on. Each ReturnEventTrigger for the sensor is checked again, and every
        /// failure writes a DosimetryEvent. Unlike AddReturnRecord, omissions are not applied here,
        /// so omitted checks can still raise events.
        /// </summary>
        private void GenerateReturnEvent(IssueReturnRecord record, Guid? alternateZoneId = null)
        {
            var sensor = (Sensor)record.Asset;

            var triggers = db.EventTriggers
                .Include(m => m.SensorType)
                .Include(m => ((ReturnEventTrigger)m).Check)
                    .ThenInclude(m => ((SensorResultCheck)m).ReturnCheckCriteria)
                .Include(m => ((ReturnEventTrigger)m).Check)
                    .ThenInclude(m => m.SensorType)
                .Where(m => m is ReturnEventTrigger)
                .ForSensor(sensor);

            // Unlike GetReturnChecks, this keeps all injected checks, so a trigger can name any of
            // them.
            var checks = returnChecks.ToArray();
            var returnCheckParameters = GetReturnCheckParameters(record, alternateZoneId);


            var checksToValidate = triggers.OfType<ReturnEventTrigger>().Select(m =>
            {
                // A trigger's own Check takes priority; otherwise the injected check whose full
                // type name equals ReturnCheckTypeName is used.
                var check = m.Check ?? checks.FirstOrDefault(c => c.GetType().FullName == m.ReturnCheckTypeName);
                return (Check: check, Trigger: m);
            }).ToArray();

            foreach (var (Check, Trigger) in checksToValidate)
            {
                var result = Check.CheckCanReturn(db, returnCheckParameters);
                if (result.Result == PassOrFail.Fail)
                {
                    // Saved through its own context, as on issue, so each event is committed on
                    // its own.
                    using (var coreDb = new CoreDbContext(db.Auth))
                    {
                        var dosimetryEvent = new DosimetryEvent()
                        {
                            DomainId = record.Asset!.DomainId,
                            CustomerId = record.Asset!.CustomerId,
                            FacilityId = record.Asset!.FacilityId,
                            Timestamp = record.DateReturned!.Value,
                            Name = Trigger.GetDisplayName(),
                            Priority = Trigger.Priority,
                            Description = result.FailureMessage,
                            TriggerId = Trigger.ID,

                            DateIssued = record.DateIssued ?? default(DateTimeOffset),
                            Type = record.Type,
                            IssueResultId = record.IssueResultId,
                            ReturnResultId = record.ReturnResult?.ID,
                            ActivityId = record.ActivityId,
                            UserId = record.UserId,
                            ZoneId = record.ZoneId,
                            SensorId = record.Asset.ID,
                            EventStatus = EventStatus.Active,
                            IsBlocking = Trigger.IsBlocking,
                            IssueReturnRecordId = record.ID
                        };

                        coreDb.Events.Add(dosimetryEvent);
                        coreDb.SaveChanges();

                        NotificationProducer.Instance.QueueNotificationsAsync(dosimetryEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Adds an internal batch move to the alternate zone when one is given and the asset is not
        /// already there. Without an alternate zone, or when the asset's current zone already
        /// equals it, nothing is added. The move is saved by ReturnRange's SaveChanges.
        /// </summary>
        private void CreateBatchMoveRecord(IssueReturnRecord record, Guid? alternateZoneId)
        {
            if (alternateZoneId.HasValue)
            {
                var asset = db.Assets.Single(m => m.ID == record.AssetId);

                if (asset.CurrentZoneId != alternateZoneId!.Value)
                {
                    var batchMoveRecord = new BatchMoveRecord();
                    var instrumentMoveRecord = new InstrumentMoveRecord() { 
                        Asset = asset,
                        AssetId = asset.ID
                    };
                    batchMoveRecord.MoveRecords.Add(instrumentMoveRecord);

                    // NOTE: IssuePeriod is set to midnight on the 1st of the month of the IssuePeriod...
                    var issuePeriod = record.DateReturned!.Value;
                    // Uses the year and month of the return date as its offset stores them. A
                    // return on the 17th of a month gives midnight UTC on the 1st of that month.
                    var issuePeriodDateTime = new DateTime(issuePeriod.Year, issuePeriod.Month, 1, 0, 0, 0, DateTimeKind.Utc);

                    batchMoveRecord.IssuePeriod = issuePeriodDateTime;
                    batchMoveRecord.BatchNo = batchMoveRecordManager.GetNextBatchNo(string.Empty);
                    batchMoveRecord.ZoneId = alternateZoneId!.Value;
                    batchMoveRecord.MoveType = MoveType.Internal;

                    db.BatchMoveRecords.Add(batchMoveRecord);
                    
                }
            }
        }

        /// <summary>
        /// Builds the inputs shared by all return checks, loading the asset with its current issue
        /// and move zones.
        /// </summary>
        internal ReturnCheckParameters GetReturnCheckParameters(IssueReturnRecord issueReturnRecord, Guid? alternateZoneId = null)
        {
            var asset = db.Assets.Include(m => m.CurrentIssueZone)
                .Include(m => m.CurrentMoveZone)
                .Single(m => m.ID == issueReturnRecord.AssetId);

            // An electronic record with an issue zone is checked against that zone. Manual
            // records, or electronic ones without a zone, use the asset's current move zone, which
            // may be null.
            var useIssueZone = issueReturnRecord.Type == IssueReturnRecordType.Electronic && issueReturnRecord.ZoneId != null;

            var parameters = new ReturnCheckParameters()
            {
                IssueReturnRecord = issueReturnRecord,
                Asset = asset,
                ReturnResult = issueReturnRecord.ReturnResult,
                Zone = useIssueZone ?
                    issueReturnRecord.ZoneId == null ? null : db.Zones.Single(m => m.ID == issueReturnRecord.ZoneId) :
                    asset.CurrentMoveZoneId == null ? null : db.Zones.Single(m => m.ID == asset.CurrentMoveZoneId),
                AlternateZone = alternateZoneId == null ? null : db.Zones.Single(m => m.ID == alternateZoneId)
            };

            return parameters;
        }
    }
}
