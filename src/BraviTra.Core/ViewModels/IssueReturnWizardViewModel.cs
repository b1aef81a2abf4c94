/*
 * Runs the issue, return, transfer, alarm-update and dose check-in steps of a kiosk wizard by
 * coordinating a server client with an electronic dosemeter session. Each workflow method first
 * reads or validates on the server and, only on success, drives the inserted dosemeter through
 * Session.Epd; the dosemeter steps are skipped entirely when no device selector was supplied.
 * Shared state lives in Info (the scanned sensor result and its issue/return record), Session, and
 * the Issue/Return child view models, so StartIssueProcess or StartReturnProcess must populate
 * those before the matching workflow runs. A single cancellation source ties every device call to
 * the view model's lifetime, and State is recomputed whenever the reader or the session changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraviTra.Core.Ports;
using System.Threading;
using System.Threading.Tasks;
using BraviTra.Core.ViewModels.Server;
using QualaNor.SensorTypes.Epd.Abstractions;
using QualaNor.SensorTypes;
using Sylenix.ElectronicDosemeter;
using QualaNor.Providers;
using BraviTra.Reader;
using System.Diagnostics;
using Activity = BraviTra.Core.ViewModels.Server.Activity;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Extensions;
using BraviTra.Telemetry;
using System.Net.WebSockets;
using BraviTra.Core.ViewModels.Server.Responses;
using BraviTra.Core.Classes;
using BraviTra.Core.Models;
using Sylenix.CS.Models;
using BraviTra.Core.ViewModels.Server.Abstract;
using BraviTra.Core.Net.Filters;
using BraviTra.Core.Net;
using BraviTra.Core.ViewModels.Server.RoutineTesting;
using QualaNor.SensorTypes.Epd;
using Sylenix.CS.Universal.Classes;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Concurrent;
using Sylenix.CS.Universal;
using Sylenix.CS.Universal.Concurrency;
using BraviTra.Core.Services.EpdCaching;
using Sylenix.Linq;
using BraviTra.Core.Resources;
using Sylenix.EpdReader.CommandLayer.TruDose;
using QualaNor.SensorTypes.Dmc;
using QualaNor.SensorTypes.RadEye;

namespace BraviTra.Core.ViewModels
{
    public class IssueReturnWizardViewModel : NotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Resolves the logger on every access instead of caching it in a field.
        /// </summary>
        private static ILogger log { get { return LogHelper.GetLogger<IssueReturnWizardViewModel>(); } }

        #region Fields

        /// <summary>
        /// Server API used by every lookup and workflow; required, so the constructor throws when
        /// it is null.
        /// </summary>
        private readonly QualaNorClient client;
        /// <summary>
        /// Optional. When null, the wizard works without a dosemeter reader: no state tracking is
        /// attached and every dosemeter step in the workflows is skipped.
        /// </summary>
        private readonly ComPortDeviceSelector deviceSelector;
        private bool isManual;
        private IssueReturnWizardState state;
        private Exception error;
        private IssueReturnInfo info;
        private IssueViewModel issueViewModel;
        private ReturnViewModel returnViewModel;
        private IssueReturnSession session;
        /// <summary>
        /// Shared by all dosemeter calls; Dispose cancels it, which aborts any device operation
        /// still running.
        /// </summary>
        private readonly CancellationTokenSource cts;
        private IEpdCacheService epdCacheService;
        /// <summary>
        /// Ensures the cancel-and-dispose of cts runs at most once even if Dispose is called
        /// repeatedly.
        /// </summary>
        private readonly ActionMutex disposeMutex = new();
        private bool hasInteractionStarted;

        #endregion

        #region Constructors

        /// <summary>
        /// A null epdCacheService is rejected, so callers with no cache must pass an empty
        /// implementation; a null deviceSelector is allowed.
        /// </summary>
        public IssueReturnWizardViewModel(QualaNorClient client, ComPortDeviceSelector deviceSelector, IEpdCacheService epdCacheService)
        {
            this.client = client ?? throw new ArgumentNullException(nameof(client));
            this.epdCacheService = epdCacheService ?? throw new ArgumentNullException(nameof(epdCacheService), $"The {nameof(epdCacheService)} cannot be null, use EmptyEpdCacheService instead.");
            this.deviceSelector = deviceSelector;

            cts = new CancellationTokenSource();
            if(this.deviceSelector != null)
            {
                // Both subscriptions feed UpdateState, so State changes when the reader connects
                // or disconnects or when a session is set or cleared.
                this.deviceSelector.AttachPropertyChanged<ComPortDeviceSelector>(d => d.EpdReader, UpdateState);
                AttachPropertyChanged<IssueReturnWizardViewModel>(m => m.Session, UpdateState);
            }
        }

        /// <summary>
        /// Detaches the same handlers the constructor attached, then cancels pending device work
        /// once.
        /// </summary>
        public void Dispose()
        {
            log.Debug("Disposing the wizard view model.");
            if (this.deviceSelector != null)
            {
                this.deviceSelector.DetachPropertyChanged<ComPortDeviceSelector>(d => d.EpdReader, UpdateState);
                DetachPropertyChanged<IssueReturnWizardViewModel>(m => m.Session, UpdateState);
            }
            this.disposeMutex.InvokeOnce(() =>
            {
                cts.Cancel();
                cts.Dispose();
            });
        }

        #endregion

        #region Properties

        public bool IsManual { get { return isManual; } set { SetProperty(ref isManual, value); } }
        public IssueReturnWizardState State { get { return state; } private set { SetProperty(ref state, value); } }
        public Exception Error { get { return error; } set { SetProperty(ref error, value); } }
        public IssueReturnInfo Info { get { return info; } set { SetProperty(ref info, value); } }
        public IssueReturnSession Session { get { return session; } set { SetProperty(ref session, value); } }
        public IssueViewModel IssueViewModel { get { return issueViewModel; } set { SetProperty(ref issueViewModel, value); } }
        public ReturnViewModel ReturnViewModel { get { return returnViewModel; } set { SetProperty(ref returnViewModel, value); } }
        public bool HasInteractionStarted { get { return hasInteractionStarted; } set { SetProperty(ref hasInteractionStarted, value); } }

        #endregion

        #region Events

        public event EventHandler WizardReset;

        #endregion

        #region Methods

        /// <summary>
        /// Clears only the per-transaction data; State, IsManual and HasInteractionStarted keep
        /// their values. Listeners to WizardReset see the cleared properties.
        /// </summary>
        public void Reset()
        {
            Error = null;
            Info = null;
            Session = null;
            IssueViewModel = null;
            ReturnViewModel = null;
            WizardReset?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Requires Info to be set. The photo is downloaded only when the sensor has a PhotoId,
        /// otherwise AssetImageSource stays null.
        /// </summary>
        public async Task StartIssueProcess()
        {
            var sensor = await this.client.GetSensor(this.Info.SensorId).ConfigureAwait(false);
            byte[] sensorImage = null;
            if (sensor.PhotoId != null)
            {
                sensorImage = await this.LoadAssetPhoto(sensor);
            }

            IssueViewModel = new IssueViewModel
            {
                Asset = sensor,
                AssetImageSource = sensorImage,
            };
        }

        /// <summary>
        /// Calls PhotoId.Value, so the asset must have a photo id; a null id throws
        /// InvalidOperationException.
        /// </summary>
        public async Task<byte[]> LoadAssetPhoto(Asset asset)
        {
            return await client.GetDbFileEntityContent(asset.PhotoId.Value).ConfigureAwait(false);
        }

        public Task<ServiceDefinition> GetServiceDefinition(AssetTypeIssueReturnPrompt prompt)
        {
            return client.GetServiceDefinition(prompt);
        }

        public Task<ApiResponse<ServiceResult>> SaveServiceResult(ServiceResult serviceResult)
        {
            return client.SaveServiceResult(serviceResult);
        }

        public Task<IReadOnlyCollection<AssetTypeIssueReturnPrompt>> GetIssueReturnPrompts(AssetTypeIssueReturnPromptIndexFilter filter, bool loadDefinitions = false)
        {
            return client.GetAssetTypeIssueReturnPrompts(filter, loadDefinitions);
        }

        /// <summary>
        /// The user lookup runs only when the current record carries a UserId, so a return with no
        /// prior record or no wearer leaves User null.
        /// </summary>
        public async Task StartReturnProcess()
        {
            ReturnViewModel = new ReturnViewModel
            {
                Sensor = await client.GetSensor(this.Info.SensorId).ConfigureAwait(false),
                User = this.Info.Record?.UserId is null ? null : await client.GetUser(this.Info.Record.UserId.Value).ConfigureAwait(false),
            };
        }

        /// <summary>
        /// Rejects a null user locally before any server call is made.
        /// </summary>
        public Task<ApiResponse> VerifyUserPin(User user, string pin)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user), "Cannot verify the PIN of a null user.");
            }
            return client.VerifyUserPin(user.ID, pin);
        }

        /// <summary>
        /// Requires an active Session with an Epd; the call is cancelled if the view model is
        /// disposed.
        /// </summary>
        public Task<bool> ClearEpd()
        {
            return this.Session.Epd.ClearDose(cts.Token);
        }

        /// <summary>
        /// Records an alarm update for the inserted dosemeter: the server record is written first
        /// and the device is updated only if the server accepted it.
        /// </summary>
        public async Task<EpdIssueReturnResponse> AlarmUpdate()
        {
            EpdIssueReturnResponse epdResponse = new();
            DateTimeOffset timestamp = DateTimeOffset.UtcNow;
            var activity = this.IssueViewModel?.Activity;
            var sensor = await client.GetSensor(this.Info.SensorId).ConfigureAwait(false);

            // The scope comes from the sensor so that the wearer lookup below searches within that
            // sensor's customer and facility.
            var scope = new Models.Scope
            {
                FacilityId = sensor?.FacilityId,
                CustomerId = sensor?.CustomerId,
                DomainId = sensor?.DomainId,
            };
            var issueResult = (IEpdResult)this.Info.SensorResult;
            // May create a new user on the server when the dosemeter names a wearer that does not
            // exist yet.
            var user = await this.GetOrCreateUser(isIssued: false, issueResult, scope).ConfigureAwait(false);
            var r = new IssueReturnRecord
            {
                ZoneId = AppState.Instance.Zone.ID,
                AssetId = sensor.ID,
                UserId = user?.ID,
                ActivityId = activity?.ID,
                ReturnResult = issueResult,
                DateIssued = timestamp,
                Type = IssueReturnRecordType.ElectronicAlarmUpdate,
            };
            // Stored on Info so other callers can see the record being sent.
            this.Info.Record = r;

            var response = await this.client.AlarmUpdateEpd(r).ConfigureAwait(false);
            if (response.Successful)
            {
                // Overwrites the empty response created above; callers get that empty response
                // only if this path is never reached, since a rejected server call throws instead.
                epdResponse = await this.Session.Epd.AlarmUpdate(activity: activity, cts.Token);
            }
            else
            {
                throw new InvalidOperationException(response.Message);
            }

            return epdResponse;
        }


        /// <summary>
        /// Valid only in dose check-in terminal mode. Writes a check-in record primed from the
        /// sensor's latest issue/return record, then pulls the dose profile for the period since
        /// that record.
        /// </summary>
        public async Task<ApiResponse> CheckInEpd()
        {
            if (Settings.Instance.TerminalMode != TerminalMode.DoseCheckIn)
                throw new InvalidOperationException(LocalizedText.WizardViewModel_DoseCheckInError);

            var sensor = await client.GetSensor(this.Info.SensorId).ConfigureAwait(false);

            var previousAssetRecord = await client.GetLatestIssueReturnRecord(sensor.ID);
            var issueReturnDates = new List<DateTimeOffset?>() { previousAssetRecord?.DateIssued, previousAssetRecord?.DateReturned };
            // Max over nullable values ignores nulls, so this is the later of the last issue and
            // return dates; with no previous record both are null and the window starts one day
            // ago. Example: issued 08:00, never returned, gives a timestamp of 08:00.
            DateTimeOffset timestamp = issueReturnDates.Max() is DateTimeOffset max ? max : DateTimeOffset.UtcNow.AddDays(-1);

            // Profile records are stored with a time stamp stored in local time in Venus. 
            // We only store an offset as part of the profile record's time stamp but that 
            // offset is only accurate when offset for where the issue or most recent return 
            // took place.
            //
            // For dose check in we know that the dosemeter being checked in was issued
            // somewhere in the facility so it's safe to use the Kiosk's time offset.
            //
            // Slight offsets have been seen, and so when requesting the profile, request a 
            // region that includes a little extra beyond the issue date. This ensures that
            // Venus will include any profiles that might have slipped our filter range.
            DateTime readFromDate = timestamp.AddMinutes(-1).UtcDateTime;
            // The read window ends at the current time in UTC.
            DateTime readToDate = DateTime.UtcNow;

            this.ReturnViewModel = new ReturnViewModel
            {
                Sensor = sensor
            };

            var r = new IssueReturnRecord
            {
                ZoneId = AppState.Instance.Zone.ID,
                AssetId = sensor.ID,
                ReturnResult = (IEpdResult)this.Info.SensorResult,
                UserId = previousAssetRecord?.UserId,
                DateIssued = timestamp, // Uses the most recent record to prime the next record from the dosimeter that is being checked in
            };

            this.Info.Record = r;

            // Captured before the server response replaces Info.Record, so the profile read still
            // uses the scanned sensor result.
            IEpdResult epdInfo = this.Info.Record.ReturnResult;

            var scope = new Models.Scope
            {
                FacilityId = sensor?.FacilityId,
                CustomerId = sensor?.CustomerId,
                DomainId = sensor?.DomainId,
            };

            var response = await this.client.CheckInEpd(r);
            if (response.Successful)
            {
                // The record returned by the server replaces the local one.
                this.Info.Record = response.Data;
                try
                {
                    log.Debug(m => m("Reading dose profile from '{0}' to '{1}'.", readFromDate, readToDate));
                    // A profile read failure is logged and swallowed, so a successful check-in is
                    // still reported as successful.
                    await this.ReadDoseProfile(sensor.SensorType, epdInfo, readFromDate, readToDate, CancellationToken.None).ConfigureAwait(true);
                }
                catch (Exception ex)
                {
                    log.Warn(m => m("An error occurred reading dose profile on {0}.", sensor.FullName), ex);
                }
            }
            return response;
        }

        /// <summary>
        /// Issues the asset: validates on the server, programs the dosemeter, then writes the issue
        /// on the server. If the server write throws, an attempt is made to return the dosemeter so
        /// it is not left issued on the device only.
        /// </summary>
        public async Task<ApiResponse> Issue()
        {
            // Issuing is refused when the terminal is set to return-only.
            if (Settings.Instance.IssueReturnMode == IssueReturnMode.ReturnOnly)
                throw new InvalidOperationException(LocalizedText.WizardViewModel_IssueOnReturnOnlyError);

            var issueResult = (IEpdResult)this.Info.SensorResult;
            // In transfer mode the wearer is read from the dosemeter itself, creating the user on
            // the server if needed.
            if (Settings.Instance.TerminalMode == TerminalMode.Transfer)
            {
                IEpdResult epdData = issueResult;
                this.IssueViewModel.User = await this.GetOrCreateUser(isIssued: this.info.IsIssued, epdData).ConfigureAwait(false);
            }

            var r = new IssueReturnRecord
            {
                ZoneId = this.IsManual ? this.IssueViewModel.Zone?.ID : AppState.Instance.Zone?.ID,
                KioskIssueZoneId = AppState.Instance.Zone?.ID,
                ActivityId = this.IssueViewModel.Activity?.ID,
                AssetId = this.IssueViewModel.Asset.ID,
                Asset = this.IssueViewModel.Asset,
                UserId = this.IssueViewModel.User?.ID,
                IssueResult = issueResult,
                Type = this.IsManual ? IssueReturnRecordType.Manual : IssueReturnRecordType.Electronic,
                IsTransfer = Settings.Instance.TerminalMode == TerminalMode.Transfer,
                IsManual = this.isManual,
            };

            // A failed validation is returned as-is without touching the dosemeter or writing the
            // issue.
            var validationResult = await client.CheckCanIssue(r);
            if (validationResult.Successful)
            {
                if (deviceSelector != null)
                {
                    if (Settings.Instance.TerminalMode == TerminalMode.Transfer)
                    {
                        // Transfer issue on the device only happens when telemetry is disabled on
                        // the dosemeter.
                        if (issueResult.IsTelemetryEnabled == false)
                        {
                            await this.Session.Epd.Transfer(IssueViewModel.Sensor, true, cts.Token);
                        }
                    }
                    else
                    {
                        var epdResponse = await this.Session.Epd.Issue(this.IssueViewModel.Sensor, IssueViewModel.User, IssueViewModel.Activity, cts.Token);
                        // Dosemeter warnings are shown to the user in the issue view.
                        IssueViewModel.Warnings = epdResponse.IssueReturnWarnings.ToArray();
                    }
                }

                // Synchronize the user and activities assigned to the dosemeter.
                try
                {
                    // More than one selected asset goes through the batch request carrying all
                    // asset ids; a single asset uses the prepared record.
                    if (IssueViewModel.Assets.Count > 1)
                    {
                        var issueRequest = new NewIssueRequest
                        {
                            AssetIds = IssueViewModel.Assets.Select(m => m.ID).ToArray(),
                            ActivityId = IssueViewModel.Activity?.ID,
                            UserId = IssueViewModel.User?.ID,
                            ZoneId = IssueViewModel.Zone?.ID,
                        };
                        validationResult = await client.NewIssue(issueRequest);
                    }
                    else
                    {
                        validationResult = await client.Issue(r);
                    }
                    // Marks the asset as processed so that UpdateState reports a quick reinsert as
                    // too soon.
                    this.epdCacheService.RecordProcessed(IssueViewModel.Asset);
                }
                catch (Exception)
                {
                    // Only an exception triggers the device return below, and not in transfer
                    // mode. A failure of that return is logged so the original exception is
                    // rethrown unchanged.
                    if (Settings.Instance.TerminalMode != TerminalMode.Transfer)
                    {
                        try
                        {
                            if (deviceSelector != null)
                            {
                                await this.Session.Epd.Return(cts.Token);
                            }
                        }
                        catch (Exception returnError)
                        {
                            log.Error(m => m("An error occurred when returning {0} after the issue request failed.", this.IssueViewModel.Asset.FullName), returnError);
                        }
                    }
                    throw;
                }
            }
            return validationResult;
        }

        /// <summary>
        /// Returns the records in the request on the server first, then resets or transfers the
        /// dosemeter. Device errors after a successful server return become warnings, so the server
        /// result is always what is returned.
        /// </summary>
        public async Task<ApiResponse<ReturnResponse>> Return(NewReturnRequest request)
        {
            // Held in a local so later awaits keep working on the same view model even if the
            // property is replaced or cleared meanwhile.
            var safeReturnViewModel = this.ReturnViewModel;
            var issueResult = (IEpdResult)this.Info.IssueResult;
            // Only the first record supplies the activity used for the device return; it must
            // exist when that path is taken.
            var record = request.Records.FirstOrDefault();

            var result = await this.client.ReturnRange(request).ConfigureAwait(false);
            if (result.Successful)
            {
                try
                {
                    safeReturnViewModel.Response = result.Data;

                    if (deviceSelector != null)
                    {
                        if (Settings.Instance.TerminalMode == TerminalMode.Transfer)
                        {
                            // Telemetry-enabled dosemeters are not transferred back through the
                            // device; a null issue result counts as not enabled.
                            if (issueResult?.IsTelemetryEnabled != true)
                            {
                                try
                                {
                                    await this.Session.Epd.Transfer(safeReturnViewModel.Sensor, false, cts.Token).ConfigureAwait(false);
                                }
                                catch (Exception dosemeterError)
                                {
                                    // A transfer failure is turned into a warning built from the
                                    // exception's source and message.
                                    safeReturnViewModel.Warnings = new EpdIssueReturnWarning[] { new EpdIssueReturnWarning(dosemeterError.Source, dosemeterError.Message) };
                                    log.Error(m => m("An error occurred when performing a return transfer on {0}.", safeReturnViewModel.Sensor.FullName), dosemeterError);
                                }
                            }
                        }
                        else
                        {
                            Activity activity = null;
                            if (record.ActivityId.HasValue)
                            {
                                var backFilter = new ActivityIndexFilter() { EntityId = record.ActivityId.Value };
                                // Loads the single matching activity with thresholds so the
                                // dosemeter can be returned against it; no match leaves activity
                                // null.
                                activity = (await client.GetActivities(backFilter, true, 1).ConfigureAwait(false)).FirstOrDefault();
                            }

                            var backResponse = await this.Session.Epd.Return(safeReturnViewModel.Sensor.SerialNo, activity, cts.Token).ConfigureAwait(false);
                            safeReturnViewModel.Warnings = backResponse.IssueReturnWarnings.ToArray();
                        }

                        // Marks the asset as processed so an immediate reinsert is flagged by
                        // UpdateState.
                        this.epdCacheService.RecordProcessed(safeReturnViewModel.Asset);
                    }
                }
                catch (Exception ex)
                {
                    log.Error(m => m("An error occurred when clearing the values on {0}.", safeReturnViewModel.Sensor.FullName), ex);
                    // Any device failure replaces earlier warnings with one generic clearing-error
                    // warning.
                    safeReturnViewModel.Warnings = new[] { new EpdIssueReturnWarning(LocalizedText.IssueReturnWizardViewModel_Return_ErrorClearingEpd, String.Empty) };
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the records in the request and issues the asset again as part of a task transfer.
        /// </summary>
        public async Task<ApiResponse> TaskTransfer(NewReturnRequest request)
        {
            // The order matters: validating the new issue before returning means a rejected issue
            // leaves the original issue untouched, and the return must succeed before the issue is
            // written.
            var issueResult = (IEpdResult)this.Info.SensorResult;
            var r = new IssueReturnRecord
            {
                ZoneId = this.IsManual ? this.IssueViewModel.Zone?.ID : AppState.Instance.Zone?.ID,
                KioskIssueZoneId = AppState.Instance.Zone?.ID,
                ActivityId = this.IssueViewModel.Activity?.ID,
                AssetId = this.IssueViewModel.Asset.ID,
                Asset = this.IssueViewModel.Asset,
                UserId = this.IssueViewModel.User?.ID,
                IssueResult = issueResult,
                Type = this.IsManual ? IssueReturnRecordType.Manual : IssueReturnRecordType.Electronic,
                IsTransfer = false,
                IsTaskTransfer = true,
                IsManual = this.isManual,
            };


            var validationResult = await client.CheckCanIssue(r);
            if (!validationResult.Successful)
            {
                return validationResult;
            }

            var returnResult = await this.client.ReturnRange(request).ConfigureAwait(false);
            if (!returnResult.Successful)
            {
                return returnResult;
            }

            // The record built above holds this same result object, so the new ID is sent with the
            // issue.
            issueResult.ID = Guid.NewGuid(); // Without this, the server will (wrongly) decide this issue record is a duplicate with the return.

            if (deviceSelector != null)
            {
                // The dosemeter is reprogrammed for the same user and activity before the server
                // issue is written; a server failure here is logged and rethrown without undoing
                // the device issue.
                var issueResponse = await this.Session.Epd.Issue(IssueViewModel.Sensor, IssueViewModel.User, IssueViewModel.Activity, cts.Token);
                IssueViewModel.Warnings = issueResponse.IssueReturnWarnings.ToArray();
            }

            try
            {
                validationResult = await client.Issue(r);
                this.epdCacheService.RecordProcessed(IssueViewModel.Asset);
                return validationResult;
            }
            catch (Exception ex)
            {
                log.Error(m => m("An error occurred when issuing {0} on the server as part of the task transfer process.", this.IssueViewModel.Asset.FullName), ex);
                throw;
            }
        }

        /// <summary>
        /// Builds the return request from the current Info or, for manual returns, from fresh
        /// server data. It refuses to run on an issue-only terminal.
        /// </summary>
        public async Task<NewReturnRequest> PrepareReturnRequest()
        {
            if (Settings.Instance.IssueReturnMode == IssueReturnMode.IssueOnly)
                throw new InvalidOperationException(LocalizedText.WizardViewModel_ReturnOnIssueOnlyError);

            var safeReturnViewModel = this.ReturnViewModel;
            var epdData = (IEpdResult)this.Info.IssueResult;

            var results = new List<IssueReturnRecord>();

            if (this.IsManual)
            {
                // With several assets selected, each asset's current record is fetched and marked
                // manual; with one asset, Info is replaced by a fresh lookup by type and serial
                // number.
                if (safeReturnViewModel.Assets.Count > 1)
                {
                    foreach (var asset in safeReturnViewModel.Assets)
                    {
                        var fetched = await client.GetIssueReturnInfoById(asset.ID).ConfigureAwait(false);
                        fetched.Record.Type = IssueReturnRecordType.Manual;
                        results.Add(fetched.Record);
                    }
                }
                else
                {
                    this.Info = await client.GetIssueReturnInfo(safeReturnViewModel.Asset.AssetType, safeReturnViewModel.Asset.SerialNo).ConfigureAwait(false);
                    // The fetched record may be null when the asset has no open record; that case
                    // is handled below.
                    results.Add(this.info.Record);
                }
            }

            // Electronic returns have no fetched results and fall back to the record already held
            // in Info.
            var record = results.Any() ? results.FirstOrDefault() : this.Info.Record;
            if (record == null)
            {
                // No record exists, so a new one is built from the kiosk zone, the asset and the
                // scanned sensor result.
                record = new IssueReturnRecord
                {
                    ZoneId = AppState.Instance.Zone.ID,
                    AssetId = safeReturnViewModel.Asset.ID,
                    UserId = safeReturnViewModel.User?.ID,
                    ReturnResult = (IEpdResult)this.Info.SensorResult,
                    IsTransfer = Settings.Instance.TerminalMode == TerminalMode.Transfer,
                };
                // Assign the record to a property that's reachable outside, such as for time stamp updates.
                this.Info.Record = record;

                // A single fetched null record would otherwise be sent; clearing it makes the
                // request use the new record instead.
                if (results.All(m => m == null))
                {
                    results.Clear();
                }
            }
            else
            {
                if (Settings.Instance.TerminalMode != TerminalMode.Transfer)
                {
                    // A new ID and a cleared issue date turn the existing record into a fresh
                    // insert.
                    if (this.Info.IsNewReturnRecordNeeded())
                    {
                        // Force the insert of a new record since the dosemeter 
                        // was checked in after the original issue.
                        record.ID = Guid.NewGuid();
                        record.DateIssued = null;
                    }
                }
            }
            // Only the single-record path takes the user and type from the wizard; fetched batch
            // records keep their own values.
            if (!results.Any())
            {
                record.UserId = safeReturnViewModel.User?.ID;
                record.Type = this.IsManual ? IssueReturnRecordType.Manual : IssueReturnRecordType.Electronic;
            }

            if (Settings.Instance.TerminalMode == TerminalMode.Transfer)
            {
                epdData = record.ReturnResult;
                // Stores the dose accrued since issue, floored at zero. Example: return 12, issue
                // 5 gives 7; return 3, issue 5 gives 0. A missing value on either side gives null.
                epdData.Hp07Dose = epdData.Hp07Dose.HasValue && this.Info?.IssueResult?.Hp07Dose.HasValue == true
                    ? Math.Max(0, epdData.Hp07Dose.Value - this.Info.IssueResult.Hp07Dose.Value)
                    : null;
                // Unlike Hp07, a missing Hp10 value on either side makes the subtraction null, so
                // the stored dose becomes 0.
                epdData.Hp10Dose = Math.Max(0, (epdData.Hp10Dose - this.Info?.IssueResult?.Hp10Dose) ?? 0);
            }

            // Task-transfer records are flagged so the server treats the return as part of a task
            // transfer.
            if (Settings.Instance.TerminalMode == TerminalMode.IssueReturn && Settings.Instance.IssueReturnMode == IssueReturnMode.TaskTransfer)
            {
                results.ForEach(m => m.IsTaskTransfer = true);
                record.IsTaskTransfer = true;
            }

            // Manual returns always use the localized default reason; otherwise the record's own
            // reason is kept.
            var request = new NewReturnRequest
            {
                Records = results.Any() ? results.ToArray() : new[] { record },
                AlternateZoneId = AppState.Instance.Zone?.ID,
                Reason = this.IsManual ? LocalizedText.IssueReturnWizardViewModel_ManualReturn_DefaultReason : record.Reason,
            };
            // Every record sent is stamped with the kiosk's zone as its return zone, and with the
            // manual type when the wizard is manual.
            foreach (var r in request.Records)
            {
                if (this.IsManual)
                {
                    r.Type = IssueReturnRecordType.Manual;
                }
                r.KioskReturnZoneId = AppState.Instance.Zone?.ID;
            }
            return request;
        }

        public async Task<IReadOnlyCollection<ReturnCheckResult>> CheckCanReturn(NewReturnRequest request)
        {
            return await this.client.CheckCanReturn(request).ConfigureAwait(false);
        }

        /// <summary>
        /// Streams the dosemeter's stored measurements for the issueDate to returnDate window to
        /// the telemetry server in batches, reporting progress to ReturnViewModel. Failures are
        /// logged and rethrown.
        /// </summary>
        public async Task ReadDoseProfile(SensorType sensorType, IEpdResult sensorResult, DateTime issueDate, DateTime returnDate, CancellationToken cancellationToken)
        {
            if (this.Session?.Epd == null)
            {
                return; // this can happen when the number of assets is large and the user is rapidly returning a series of dosimeters
            }
            // Cancels the read when either the caller's token or the view model's own source is
            // cancelled.
            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cts.Token);

            // The MessageForwarder will consume any HTTP responses if appState  is not
            // specified.
            using var batchMessageForwarder = new BatchMeasurementForwarder(
                serverHostUrl: client.ServerUri.ToString(),
                telemetryAppState: AppState.Instance);

            var stopwatch = Stopwatch.StartNew();

            try
            {

                log.Info(m => m("Reading dose profile from {0}/{1}...", sensorType.Name, sensorResult.SerialNo));

                var now = DateTime.UtcNow;

                // Calculate the time offset for both EPD models.
                // 
                // ADAM's timestamp is internally based on UTC and is stored as a time-zone
                // less string in Venus. The time offset is used to adjust the timestamps
                // before they are stored. Measurements that were taken before the EPD being read 
                // were checked out of an ADAM 
                //
                // TruDose measurements are stored based on the time the EPD was checked out,
                // regardles of the time zone being used, and so no offset is needed there.
                var offset = TimeSpan.Zero;

                if (sensorResult is EpdResult epd)
                {
                    // For EpdResult devices, the offset is the gap between the kiosk clock and the
                    // device clock read as an epoch time stamp.
                    offset = now - new EpochTimeStamp((uint)epd.EpdClock).Value;
                }

                var measurementCount = 0L;

                await this.Session.Epd.ReadDoseProfile(issueDate, returnDate, now, offset, (measurement) =>
                {
                    // Interlocked keeps the running count correct if measurement callbacks
                    // overlap.
                    Interlocked.Add(ref measurementCount, measurement.Measurements?.Length ?? 0);
                    var e = new MeasurementReceivedEventArgs(sensorResult.SerialNo, sensorType, measurement.Measurements);
                    return batchMessageForwarder.ProcessMeasurements(e, linkedCts.Token);
                }, (percent) =>
                {
                    // Divides the reported percent by 100 before it is formatted with P0 and
                    // stored on the return view.
                    var profileReadProgress = percent / 100;

                    log.Debug(m => m("Reading dose profile from {0}/{1} is {2:P0} complete. {3} measurements have been read so far. (elapsedTime: {4:0.00}ms)"
                        , sensorType.Name
                        , sensorResult.SerialNo
                        , profileReadProgress
                        , measurementCount
                        , stopwatch.Elapsed.TotalMilliseconds));

                    if (ReturnViewModel != null)
                        ReturnViewModel.ProfileReadProgress = profileReadProgress;

                    return Task.CompletedTask;
                }, linkedCts.Token);

                // Waits for the forwarder to finish sending queued batches before success is
                // logged and the forwarder is disposed.
                await batchMessageForwarder.WaitForComplete(linkedCts.Token).ConfigureAwait(false);

                log.Info(m => m("Read dose profile from {0}/{1} in {2:0.00}ms. {3} measurements were read.", sensorType.Name, sensorResult.SerialNo, stopwatch.Elapsed.TotalMilliseconds, measurementCount));
            }
            catch (Exception ex)
            {
                log.Error(m => m("Failed to read dose profile from {0}/{1}. (elapsedTime: {2:0.00}ms)", sensorType.Name, sensorResult.SerialNo, stopwatch.Elapsed.TotalMilliseconds), ex);
                throw;
            }
        }

        /// <summary>
        /// With no session there is nothing to end, so a completed task is returned.
        /// </summary>
        public Task EndSession(bool processFailed = false)
        {
            return this.Session?.EndSession(processFailed, this.cts.Token) ?? Task.CompletedTask;
        }

        public Task AddActivity(Activity activity)
        {
            return client.AddActivity(activity);
        }

        public Task AddUser(User user)
        {
            return client.AddUser(user);
        }

        /// <summary>
        /// By default returns at most 10 activities without thresholds.
        /// </summary>
        public Task<IReadOnlyCollection<Activity>> GetActivities(ActivityIndexFilter filter, bool loadThresholds = false, int limitRecords = 10)
        {
            return client.GetActivities(filter, loadThresholds, limitRecords);
        }

        public Task<IReadOnlyCollection<Zone>> GetZones(ZoneIndexFilter filter)
        {
            return client.GetZones(filter);
        }

        public Task<byte[]> GetActivityRdlFile(Activity activity)
        {
            return client.GetActivityRdlFile(activity);
        }

        public Task<IReadOnlyCollection<IssueReturnPrompt>> GetIssueReturnPrompts(IssueReturnPromptIndexFilter filter)
        {
            return client.GetIssueReturnPrompts(filter);
        }

        public Task<SensorSettings> GetActivityThresholds(Activity activity)
        {
            return client.GetActivityThresholds(activity);
        }

        public Task<IReadOnlyCollection<IssueReturnPrompt>> GetActivityIssueReturnPrompts(Guid activityId)
        {
            return client.GetActivityIssueReturnPrompts(activityId);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Checks in priority order: no reader, then no session, then a dosemeter reinserted too
        /// soon after processing, and only otherwise inserted. Example: with a reader and a session
        /// whose connection was just processed, the state is EpdReinsertedTooSoon.
        /// </summary>
        private void UpdateState()
        {
            var oldState = State;
            IssueReturnWizardState newState;
            if (this.deviceSelector?.EpdReader == null)
            {
                newState = IssueReturnWizardState.ReaderNotConnected;
            }
            else if (Session == null)
            {
                newState = IssueReturnWizardState.EpdNotInserted;
            }
            else if (this.epdCacheService.IsRecentlyProcessed(Session.DiscoveredEpd?.ConnectionInfo))
            {
                newState = IssueReturnWizardState.EpdReinsertedTooSoon;
            }
            else
            {
                newState = IssueReturnWizardState.EpdInserted;
            }
            log.Debug(m => m("State is changing from {0} to {1}.", oldState, newState));
            State = newState;
        }

        public Task<IReadOnlyCollection<QualaNor.SensorTypes.AssetType>> GetAssetTypes(AssetTypeIndexFilter filter)
        {
            return client.GetAssetTypes(filter);
        }

        public Task<IReadOnlyCollection<Asset>> GetAssets(AssetIndexFilter filter)
        {
            return client.GetAssets(filter);
        }
        
        public Task<IReadOnlyCollection<User>> GetUsers(UserIndexFilter filter)
        {
            return client.GetUsers(filter);
        }

        /// <summary>
        /// Looks up the wearer recorded on the dosemeter by exact user number within the scope.
        /// Returns null when the dosemeter has no wearer id, and throws when the name is missing
        /// and the number matches zero or several users.
        /// </summary>
        private async Task<User> LookupUser(bool isIssued, IEpdResult epdData, Models.Scope scope = null)
        {
            User user = null;
            if (!String.IsNullOrWhiteSpace(epdData.WearerId))
            {
                if (scope == null)
                {
                    // Without an explicit scope, isIssued picks the return view's scope and
                    // otherwise the issue view's.
                    scope = isIssued ? this.ReturnViewModel.GetScope() : this.IssueViewModel.GetScope();
                }
                // Lookup the existing user record.
                var filter = new UserIndexFilter
                {
                    // Use exact user matching so that dosimeters aren't checked out to the wrong person
                    FilterMode = FilterMode.ExactMatch,
                    CustomerId = scope.CustomerId,
                    FacilityId = scope.FacilityId,
                    UserNumber = epdData.WearerId,
                };
                var users = await client.GetUsers(filter).ConfigureAwait(false);
                if (!String.IsNullOrWhiteSpace(epdData.WearerName))
                {
                    // With a name present, the best-ranked candidate is chosen; an empty user list
                    // yields null.
                    user = GetBestUserMatch(epdData.WearerName, users);
                }
                // With dosimerers with TruDoses and IDCs the name could be missing, so 
                // look up the user by ID as long as there's only one match.
                else
                {
                    switch (users.Count)
                    {
                        case 0:
                            throw new InvalidOperationException(string.Format(LocalizedText.LookupUser_MissingWearerName_NoMatchingUsers, epdData.WearerId));
                        case 1:
                            user = users.Single();
                            break;
                        default:
                            throw new InvalidOperationException(string.Format(LocalizedText.LookupUser_MissingWearerName_MultipleMatchingUsers, epdData.WearerId));
                    }
                }
            }
            return user;
        }

        /// <summary>
        /// Creates the user only when the lookup finds none and the dosemeter carries both a wearer
        /// id and a real name. The new user is enabled but has no access role.
        /// </summary>
        private async Task<User> GetOrCreateUser(bool isIssued, IEpdResult epdData, Models.Scope scope = null)
        {
            User user = await LookupUser(false, epdData, scope).ConfigureAwait(false);

            // Create the user...
            if (user == null && !String.IsNullOrWhiteSpace(epdData.WearerId)
                && !String.IsNullOrWhiteSpace(epdData.WearerName) && epdData.WearerName != "-" /* this is the value that ADAM inserts when there is no user*/)
            {
                // The name is split at the first space into first and last names, as SplitName
                // does.
                SplitName(epdData.WearerName, out string firstName, out string lastName);

                user = new User
                {
                    ID = Guid.Empty,
                    UserNumber = epdData.WearerId,
                    FirstName = firstName,
                    LastName = lastName,
                    IsEnabled = true,
                    RoleId = User.NO_ACCESS_ROLE_ID
                };
                await AddUser(user);
            }

            return user;
        }

        /// <summary>
        /// Ranks candidates with enabled users first, then exact first-and-last-name matches (only
        /// when the name has a last part), then full names starting with the dosemeter name, and
        /// takes the top one.
        /// </summary>
        internal static User GetBestUserMatch(string epdWearerName, IReadOnlyCollection<User> users)
        {
            SplitName(epdWearerName, out string firstName, out string lastName);

            // Sort enabled users to the top.
            var query = users.OrderByDescending(x => x.IsEnabled);
            if (!String.IsNullOrEmpty(lastName))
            {
                // Sort by matching first and last names.
                query = query.ThenByDescending(x => x.FirstName == firstName && x.LastName == lastName);
            }
            // Sort by close match.
            query = query.ThenByDescending(x => x.FullName.StartsWith(epdWearerName));

            return query.FirstOrDefault();
        }

        /// <summary>
        /// Splits at the first space: the first token becomes the first name and the rest, rejoined
        /// with spaces, the last name. Example: "First Middle Last" gives "First" and "Middle
        /// Last"; a single word gives that word and a null last name.
        /// </summary>
        private static void SplitName(string wearerName, out string firstName, out string lastName)
        {
            var nameParts = wearerName.Split(' ');
            if (nameParts.Length > 1)
            {
                firstName = nameParts[0];
                lastName = nameParts.Skip(1).StringJoin(" ");
            }
            else if (nameParts.Length > 0)
            {
                firstName = wearerName;
                lastName = null;
            }
            else
            {
                firstName = null;
                lastName = null;
            }
        }

        #endregion
    }
}
