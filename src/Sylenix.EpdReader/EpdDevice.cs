/*
 * Wraps one connected electronic dosemeter (EPD), identified by the numeric serial in its
 * connection info, behind the IElectronicDosemeter operations: reading results, transferring
 * settings, issuing, returning, configuring, setting a calibration due date and running a display
 * test. Most operations queue device commands between StartBatch and CommitBatch on a
 * CommandController built over a SessionController, and await the per-command tasks only after the
 * commit. Values that later commands depend on, such as status, EPD type and the EPD clock, come
 * from an earlier batch. SendCommand and SendCommands refuse to forward anything once IsConnected
 * is false, which a session timeout or Dispose sets through DeviceRemoved. Failures are logged
 * with the device's display name and mostly rethrown, though some telemetry and access-level
 * DosemeterExceptions become warnings on the returned response.
 */
using Sylenix.ElectronicDosemeter;
using Sylenix.EpdReader.CommandLayer;
using Sylenix.EpdReader.CommandLayer.Mk2;
using Sylenix.EpdReader.CommandLayer.TruDose;
using Sylenix.EpdReader.Controllers;
using Sylenix.EpdReader.Extensions;
using Sylenix.Linq;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.Providers;
using QualaNor.Providers.TruDose;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Enums;
using QualaNor.SensorTypes.Epd.Neutron;
using QualaNor.SensorTypes.Epd.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OperatingStatus = QualaNor.SensorTypes.Epd.Enums.OperatingStatus;

namespace Sylenix.EpdReader
{
    /// <summary>
    /// Represents a device connected to service 
    /// </summary>
    public class EpdDevice : IElectronicDosemeter, IDisposable
    {
        /// <summary>
        /// Default attempt count for IssueEpdWithRetries. The last attempt lets its exception
        /// escape, so with 5 attempts up to four DosemeterExceptions are absorbed.
        /// </summary>
        private const int MAX_ISSUE_ATTEMPTS = 5;

        /// <summary>
        /// Starts true for a freshly constructed device and is only cleared by DeviceRemoved.
        /// SendCommand and SendCommands check it before talking to the device.
        /// </summary>
        public bool IsConnected { get; private set; } = true;

        /// <summary>
        /// Overall features supported by a MK2 or TruDose EPD.
        /// Used when instance not specified in constructor.
        /// </summary>
        public const DosemeterFeatures MK2_EPD_SUPPORTED_FEATURES =
            DosemeterFeatures.GetSupportedFeatures |
            DosemeterFeatures.GetConfigurationStatus |
            DosemeterFeatures.PowerOn |
            DosemeterFeatures.HighDoseMonitoring |
            DosemeterFeatures.Chirp |
            DosemeterFeatures.BidirectionalComms |
            DosemeterFeatures.GeigerCounter |
            DosemeterFeatures.ActivityCodes;

        /// <summary>
        /// Unlike the Mk2 set, this set has no Chirp flag but adds Telemetry, DosimeterMode and
        /// DoseProfileDownload, giving ten flags against Mk2's eight. GetSupportedFeatures picks
        /// between the two by EpdGeneration.
        /// </summary>
        public const DosemeterFeatures TRUDOSE_EPD_SUPPORTED_FEATURES =
            DosemeterFeatures.GetSupportedFeatures |
            DosemeterFeatures.GetConfigurationStatus |
            DosemeterFeatures.PowerOn |
            DosemeterFeatures.HighDoseMonitoring |
            DosemeterFeatures.Telemetry |
            DosemeterFeatures.BidirectionalComms |
            DosemeterFeatures.GeigerCounter |
            DosemeterFeatures.ActivityCodes |
            DosemeterFeatures.DosimeterMode |
            DosemeterFeatures.DoseProfileDownload;

        /// <summary>
        /// Raised by DeviceRemoved, so it fires on a session timeout and also on Dispose.
        /// </summary>
        public event EventHandler Removed;

        /// <summary>
        /// Owns the session with the device. Its SessionTimeout event drives removal, and
        /// AwaitRemoval is delegated to it.
        /// </summary>
        private readonly SessionController sessionController;
        /// <summary>
        /// Built on top of sessionController and carries the StartBatch/CommitBatch grouping and
        /// the actual command sends.
        /// </summary>
        private readonly CommandController commandController;

        /// <summary>
        /// The serial string must parse as a uint, or uint.Parse throws before any controller is
        /// created. Values above 4294967295 overflow, and non-digit text fails to parse.
        /// </summary>
        internal EpdDevice(FrameController frameController, EpdReaderOptions options, EpdConnectionInfo epdConnectionInfo)
        {
            ConnectionInfo = epdConnectionInfo;

            SerialNumberInt = uint.Parse(epdConnectionInfo.SerialNo);
            EpdGeneration = epdConnectionInfo.EpdGeneration;

            // Created first because commandController is constructed over it.
            sessionController = new SessionController(
                frameController,
                options,
                SerialNumberInt,
                EpdGeneration);

            commandController = new CommandController(
                sessionController,
                SerialNumberInt,
                EpdGeneration);

            // Subscribing here makes a session timeout mark this device removed. Dispose detaches
            // the handler again.
            sessionController.SessionTimeout += OnSessionTimeout;
        }

        /// <summary>
        /// A new logger is fetched on each access, and every message is prefixed with DisplayName
        /// and a separator, so log lines identify the device without repeating the serial in each
        /// call.
        /// </summary>
        private ILogger log
            => LogHelper
                .GetLogger<EpdDevice>()
                .WithFormat(DisplayName + " | {0}");

        /// <summary>
        /// Raises Removed and clears IsConnected before tearing down the controllers, so
        /// subscribers see the removal while the controllers still exist.
        /// </summary>
        public void Dispose()
        {
            DeviceRemoved();

            sessionController.SessionTimeout -= OnSessionTimeout;
            // The command controller is disposed before the session controller it was built on.
            commandController.Dispose();
            sessionController.Dispose();
        }

        public uint SerialNumberInt { get; private set; }

        public string SerialNumber => SerialNumberInt.ToString();

        public IDosemeterConnectionInfo ConnectionInfo { get; }

        public EpdGeneration EpdGeneration { get; }

        /// <summary>
        /// For example, serial 12345 gives "EPD/12345 (" followed by the generation's display
        /// string and ")".
        /// </summary>
        public string DisplayName => $"EPD/{SerialNumberInt} ({EpdGeneration.ToDisplayString()})";

        public override string ToString() => DisplayName;

        /// <summary>
        /// Reads a full result in two batches. The first batch reads status and identities, which
        /// supply the EPD type and clock. The second batch reads wearer, task, doses, peak rates,
        /// counts and alarm thresholds and needs those values. Both batches write into the same
        /// result object.
        /// </summary>
        public async Task<SensorResult> Read(
            CancellationToken token)
        {
            // Synchronous part ...
            BaseEpdResult result = new EpdResult
            {
                Timestamp = DateTime.UtcNow,
                SerialNo = SerialNumberInt.ToString(),
                HwVer = (int)EpdGeneration,
            };

            // We now start a batch of commands as this is a bunch of chained synchronous commands

            commandController.StartBatch();

            // These tasks are only started here. They are awaited after CommitBatch so that both
            // commands go out in one batch.
            var readStatusTask     = this.ReadStatus(token, result);
            var readIdentitiesTask = this.ReadEpdIdentities(token, result);

            // The commit has to come before the identity tasks are awaited, because their results
            // depend on the committed batch.
            await commandController.CommitBatch(token).ConfigureAwait(false);

            // ... then Asynchronous part

            await Task.WhenAll
            (
                readStatusTask,
                readIdentitiesTask
            )
            .ConfigureAwait(false);

            // Neutron EPDs get a NeutronEpdResult. The fields gathered so far are copied into it,
            // and every later read in this method writes into the new object, which is the one
            // returned.
            if (result.EpdType == EpdType.TruDoseNeutron || result.EpdType == EpdType.Mk2Neutron)
            {
                var epdResult = result;
                result = new NeutronEpdResult();
                epdResult.CopyTo(result);
            }

            // need to obtain readTimestamp after read and estimate EpdReadTime by comparing EPD's time against it.
            // this is so when we receive the results in UTC, we can calculate the correct
            // time each measurement in TruDose since the original first and last measurement times don't have timezone offset information.

            var readTimeStamp = DateTime.UtcNow; // Take read timestamp in UTC so against the EPD's clock with UTC settings.
            // The EPD's raw clock value is cast to uint and wrapped so it can be compared with the
            // host's UTC read time.
            var epdEpochTimestamp = new EpochTimeStamp((uint)result.EpdClock);

            // The span between the host UTC read time and the value derived from the EPD clock.
            // Only ReadPeakRates receives it, to place its measurements in time.
            var timeFromEpochToRead = readTimeStamp - epdEpochTimestamp.Value;

            // Second batch. It can only start now because EpdType and EpdClock were filled in by
            // the first batch.
            commandController.StartBatch();

            var batchTasks = new[]
            {
                this.ReadWearerDetails(token, result),
                this.ReadTaskId(token, result),
                this.ReadDoses(token, result, (EpdType)result.EpdType),
                this.ReadPeakRates(token, result, timeFromEpochToRead, (EpdType)result.EpdType),
                this.ReadCounts(token, result),
                this.ReadAlarmThresholds(token, result, (EpdType)result.EpdType),
            };

            // As in the first batch, the six read tasks are committed together and awaited only
            // afterwards.
            await commandController.CommitBatch(token).ConfigureAwait(false);

            // Wait for all the tasks to complete
            // Need to put all in a single task so that any exceptions get thrown correctly and can be caught
            // doing this does mean that all tasks will complete even if one of them throws an exception.

            try
            {
                // WhenAll waits for every read even when one fails, and then rethrows. Both
                // handlers below only log and rethrow, so the caller still sees the failure.
                await Task.WhenAll(batchTasks).ConfigureAwait(false);
            }
            catch (DosemeterException dosemeterEx)
            {
                LogDosemeterException(dosemeterEx);

                throw;
            }
            catch (Exception e)
            {
                log.Error(m => m("An error occured whilst reading from {0}.", this), e);

                throw;
            }

            // Tidy runs only when every read succeeded, just before the result is returned.
            result.Tidy();

            return result;
        }

        /// <summary>
        /// Writes threshold and telemetry settings to a device without issuing it. The status read
        /// also sets the clock on TruDose. Thresholds are written only when setThresholds is true.
        /// Telemetry is changed only when its current state differs from the settings.
        /// </summary>
        public async Task Transfer(SensorSettings settings, CancellationToken token, bool setThresholds = false)
        {
            // Any SensorSettings that is not a BaseEpdSettings, including null, is rejected before
            // any device command is sent.
            if (!(settings is BaseEpdSettings epdSettings))
            {
                throw new ArgumentException("The settings must be of type BaseEpdSettings", nameof(settings));
            }

            epdSettings.ValidateSensorSettings();

            // GetEpdStatus also writes the host UTC time to a TruDose clock, so Transfer updates
            // the clock on TruDose even when nothing else changes.
            var status = await GetEpdStatus(token).ConfigureAwait(false);

            if (setThresholds)
            {
                // The EPD type is read separately here because WriteAlarmThresholds needs it and
                // no other read in this method supplies it.
                var epdType = await this.ReadEpdType(token).ConfigureAwait(false);

                try
                {
                    await this.WriteAlarmThresholds(token, epdSettings, epdType).ConfigureAwait(false);
                }
                catch (DosemeterException e)
                {
                    LogDosemeterException(e);
                    throw;
                }
                catch (Exception e)
                {
                    log.Warn(m => m("A reader error occured writing thresholds on transfer with {0}.", this), e);
                    throw;
                }
            }

            // Unlike Issue and Configure, every exception from this telemetry step is logged and
            // rethrown, so the caller sees a failed telemetry change as a failed Transfer.
            if (status.IsTelemetryEnabled != epdSettings.IsTelemetryEnabled)
            {
                try
                {
                    // NB: we currently can't enable just chirp mode no other feature will be affected,
                    // so we always set telemetry mode to ON, regardless.
                    await this.WriteTelemetryState(
                        token,
                        status.Mk2Config,
                        TelemetryMode.On,
                        epdSettings.IsTelemetryEnabled).ConfigureAwait(false);
                }
                catch (Exception)
                {
                    log.Error(m => m("Unable to enable/disable telemetry on {0}. This may not be supported on this particular device.", this));

                    throw;
                }
            }
        }

        /// <summary>
        /// Prepares and issues the device in fixed stages. First it reads status and rejects
        /// faulted devices. Then it computes the return-for-read time and powers on while reading
        /// the EPD type. One batch clears and writes the wearer and configuration data. The issue
        /// command follows with retries, and telemetry is adjusted last.
        /// </summary>
        public async Task<EpdIssueReturnResponse> Issue(string wearerId, string wearerName, string activityCode, SensorSettings settings, CancellationToken token, byte? zoneId = null, QualaNor.SensorTypes.Units.Unit<QualaNor.SensorTypes.Units.DoseRate> doseRateUnit = null)
        {
            if (!(settings is BaseEpdSettings epdSettings))
            {
                throw new ArgumentException("The settings must be of type BaseEpdSettings", nameof(settings));
            }

            epdSettings.ValidateSensorSettings();

            var response = new EpdIssueReturnResponse();

            var status = await GetEpdStatus(token).ConfigureAwait(false);
            // Throws on a fault status, so nothing below is written to a faulted device.
            ValidateStatus(status);

            var currentUtcTime = DateTime.UtcNow;
            // EpdClock is dereferenced without a null check, so the status read has to have
            // supplied it. The difference is host UTC time minus the EPD clock.
            var timeStampDiff = currentUtcTime - status.EpdClock!.Value;

            DateTime returnForReadTime;

            // On non-TruDose devices the time is shifted by the clock difference so it lands one
            // year ahead on the EPD's own clock. If the EPD is 10 seconds behind the host,
            // timeStampDiff is 10 seconds and the written time is one year from now minus 10
            // seconds.
            if (EpdGeneration != EpdGeneration.TruDose)
            {
                // 1 year in future minus diff between read and EPD clock time
                returnForReadTime = (DateTime.Now.AddYears(1) - timeStampDiff);
            }
            else
            {
                // TruDose needs the read time set to the epoch (01/01/2000)
                returnForReadTime = EpochTimeStamp.epoch;
            }

            // The EPD is powered on, and its type read, in a batch of its own before the issue
            // batch, whose threshold write needs the type.
            var epdType = await PowerOnAndGetEpdType(token).ConfigureAwait(false);
            
            EpdCustomWearerData customWearerData = null;

            // The existing custom wearer data is read only when no dose-rate unit is supplied.
            // WriteCustomWearerData receives whichever of the two is available.
            if (doseRateUnit is null)
            {
                customWearerData = await this.ReadCustomWearerData(token);
            }

            commandController.StartBatch();

            // The order of this list is the order the commands are queued in the batch. De-issuing
            // comes first, so an already-issued device is cleared before doses, alarms and wearer
            // fields are reset. Task.CompletedTask fills the slots whose condition is not met.
            var batchTasks = new List<Task>
            {
                // We need to deissue the EPD first if it's already issued
                status.IsIssued() ? this.DeIssueEpd(token) : Task.CompletedTask,
                this.ClearDoses(token),
                this.ClearPeakRates(token),
                this.ClearLatchedAlarms(token),
                this.ClearFaults(token),
                this.WriteMaxStayTime(token, 0),
                this.WriteReturnForReadTime(token, returnForReadTime),
                this.WriteAlarmThresholds(token, epdSettings, epdType),
                // Wiping the wearer ID (needed for wifi only issue - issue requires a wearer ID)
                string.IsNullOrEmpty(wearerId)
                    ? this.WriteWearerPrimaryId(token, string.Empty)
                    : Task.CompletedTask,
                this.WriteWearerName(token, wearerName),
                this.WriteCustomWearerData(token, settings, doseRateUnit, customWearerData),
                this.SetBaseline(token), // Adding this to ensure the EPD doesn't start out of zero (if its been installed for a while.)
                (zoneId.HasValue ? this.WriteZoneIds(token, new[] { zoneId.Value }) : Task.CompletedTask)
            };

            // All queued writes go out here. The tasks are awaited only after the commit.
            await commandController.CommitBatch(token).ConfigureAwait(false);

            try
            {
                // Every preparation write must succeed before the issue command is attempted. A
                // failure skips the issue and reaches the handlers below.
                await Task.WhenAll(batchTasks).ConfigureAwait(false);

                // Issuing at end because we don't want to issue in kit settings.
                if (!string.IsNullOrEmpty(wearerId))
                {
                    // Issuing needs a wearer ID. With a null or empty ID the device is left
                    // prepared but unissued, and the wearer ID was wiped in the batch above.
                    await IssueEpdWithRetries(wearerId, token).ConfigureAwait(false);
                }
                else
                {
                    log.Warn(m => m("The issue command won't be sent to {0} because no wearer ID is being passed in.", this));
                }
            }
            catch (DosemeterException epdEx)
            {
                LogDosemeterException(epdEx);

                throw;
            }
            catch (Exception e)
            {
                log.Error(m => m("A reader error occured whilst issuing {0}.", this), e);
                throw;
            }

            // Runs only after a successful issue. A DosemeterException from this step is added to
            // the response as a warning and the issue still counts as done. Any other exception is
            // rethrown.
            if (status.IsTelemetryEnabled != epdSettings.IsTelemetryEnabled)
            {
                try
                {
                    // Only Mk2 needs its configuration for the telemetry write, so it is re-read
                    // here for Mk2 and stays null for other generations.
                    Mk2Config mk2Config = null;

                    if (EpdGeneration == EpdGeneration.Mk2)
                    {
                        mk2Config = await this.ReadMk2Config(token).ConfigureAwait(false);
                    }

                    // NB: we currently can't enable just chirp mode no other feature will be affected,
                    // so we always set telemetry mode to ON, regardless.
                    await this.WriteTelemetryState(
                        token,
                        mk2Config,
                        TelemetryMode.On,
                        epdSettings.IsTelemetryEnabled).ConfigureAwait(false);
                }
                catch (DosemeterException e)
                {
                    log.Warn(m => m("Unable to enable/disable telemetry on {0}. This may not be supported on this particular device. {1} ({2})", this, e.Message, e.ErrorCode));
                    response.AddWarning(e);
                }
                catch (Exception e)
                {
                    log.Error(m => m("Unexpected error whilst trying to enable/disable telemetry on {0}. This may not be supported on this particular device. {1}", this, e.Message));

                    throw;
                }
            }

            return response;
        }

        /// <summary>
        /// Retries the IssueEpd command several times, sleeping after every failed attempt 
        /// </summary>
        /// <param name="wearerId"></param>
        /// <param name="token"></param>
        /// <param name="maxAttempts"></param>
        private async Task IssueEpdWithRetries(string wearerId, CancellationToken token, int maxAttempts = MAX_ISSUE_ATTEMPTS)
        {
            // Issue loop
            var attempts = 0;

            // A cancelled token ends the loop without issuing and without throwing. Task.Delay
            // below throws instead if cancellation arrives during the wait.
            while (!token.IsCancellationRequested)
            {
                attempts++;

                // if its our last attempt, do not catch any exceptions from IssueEpd.
                if (attempts == maxAttempts)
                {
                    await this.IssueEpd(token, wearerId).ConfigureAwait(false);
                    return;
                }

                try
                {
                    await this.IssueEpd(token, wearerId).ConfigureAwait(false);
                    log.Info(m => m("IssueEpd succeeded on {0}. Attempt ({1}/{2}).", this, attempts, maxAttempts));
                    return;
                }
                catch (DosemeterException issueEx)
                {
                    log.Info(m => m("{0} occurred when issuing {1}. Attempt ({2}/{3}).", issueEx.ErrorCode, this, attempts, maxAttempts));
                    // Waits 2 seconds between attempts. Cancelling the token during the wait
                    // throws OperationCanceledException.
                    await Task.Delay(2000, token).ConfigureAwait(false);
                    continue;
                }
            }
        }

        /// <summary>
        /// Applies the requested ConfigureOptions flags in stages. One batch reads status and EPD
        /// type. Power on or off, if requested, is written next by itself. A second batch does the
        /// clears, chirp, thresholds and baseline. Telemetry is changed last.
        /// </summary>
        public async Task<EpdIssueReturnResponse> Configure(ConfigureOptions options, DateTimeOffset? setTime, SensorSettings settings, CancellationToken token)
        {
            var hasSettings = false;

            // Null settings are allowed. They only disable the Thresholds and TelemetryState steps
            // through hasSettings.
            if (settings is not null)
            {
                if (settings is not BaseEpdSettings epdSettings)
                {
                    throw new ArgumentException("The settings must be of type BaseEpdSettings", nameof(settings));
                }

                hasSettings = true;
            }

            // The two power flags, like the two chirp flags below, conflict with each other and
            // are rejected before any command is queued.
            if (options.HasFlag(ConfigureOptions.PowerOn) && options.HasFlag(ConfigureOptions.PowerOff))
            {
                throw new ArgumentException("Cannot configure power on and power off", nameof(options));
            }

            if (options.HasFlag(ConfigureOptions.ChirpOn) && options.HasFlag(ConfigureOptions.ChirpOff))
            {
                throw new ArgumentException("Cannot configure chirp on and off", nameof(options));
            }

            var response = new EpdIssueReturnResponse();

            commandController.StartBatch();

            if (options.HasFlag(ConfigureOptions.SetTime))
            {
                var timeTask = EpdGeneration == EpdGeneration.TruDose
                    ? this.WriteRealTimeClock(token, DateTime.UtcNow)
                    : Task.CompletedTask;
            }

            // Status and EPD type are queued in the same batch as any clock write. They are
            // awaited only after CommitBatch.
            var statusTask = this.ReadStatus(token).ConfigureAwait(false);
            var epdTypeTask = this.ReadEpdType(token).ConfigureAwait(false);

            await commandController.CommitBatch(token).ConfigureAwait(false);

            var status = await statusTask;
            var epdType = await epdTypeTask;

            // The power change runs outside any batch, after status is known and before the second
            // batch starts. PowerOn set means on, and PowerOff alone means off.
            if (options.HasFlag(ConfigureOptions.PowerOn) || options.HasFlag(ConfigureOptions.PowerOff))
            {
                await this.WriteEpdOnOff(token, options.HasFlag(ConfigureOptions.PowerOn)).ConfigureAwait(false);
            }

            commandController.StartBatch();

            var batchTasks = new List<Task>();

            if (options.HasFlag(ConfigureOptions.ClearDoseData))
            {
                batchTasks.AddRange(new[] {
                    this.ClearDoses(token),
                    this.ClearPeakRates(token),
                });
            }

            if (options.HasFlag(ConfigureOptions.ClearAlarmFaults))
            {
                batchTasks.AddRange(new[] {
                    this.ClearLatchedAlarms(token),
                    this.ClearFaults(token),
                });
            }

            if (options.HasFlag(ConfigureOptions.ChirpOn) || options.HasFlag(ConfigureOptions.ChirpOff))
            {
                // For Mk2 settings the requested chirp rate is copied into the status' Mk2Config
                // before it is passed to EnableChirp or DisableChirp, so the write carries the new
                // rate.
                if (settings is Mk2EpdSettings mk2S)
                {
                    status.Mk2Config.ChirpRate = (ushort)mk2S.ChirpRate;
                }

                batchTasks.AddRange(new Task[] {
                    options.HasFlag(ConfigureOptions.ChirpOn)
                        ? this.EnableChirp(token, status.Mk2Config)
                        : this.DisableChirp(token, status.Mk2Config)
                });
            }

            // Thresholds are written only when both the flag and settings are present. The type
            // check at the top guarantees the cast yields a BaseEpdSettings.
            if (options.HasFlag(ConfigureOptions.Thresholds) && hasSettings)
            {
                batchTasks.AddRange(new Task[] { this.WriteAlarmThresholds(token, settings as BaseEpdSettings, epdType) });
            }

            if (options.HasFlag(ConfigureOptions.Badged))
            {
                batchTasks.AddRange(new Task[] { this.SetBaseline(token) });
            }

            // If no flag adds a task, this commits an empty batch and WhenAll below completes at
            // once.
            await commandController.CommitBatch(token).ConfigureAwait(false);

            try
            {
                await Task.WhenAll(batchTasks).ConfigureAwait(false);
            }
            catch (DosemeterException e)
            {
                LogDosemeterException(e);
                throw;
            }
            catch (Exception e)
            {
                log.Error(m => m("An error occured whilst configuring {0}.", this), e);
                throw;
            }

            // As in Issue, a DosemeterException from the telemetry change becomes a warning on the
            // response, and any other exception is rethrown.
            if (options.HasFlag(ConfigureOptions.TelemetryState) && hasSettings)
            {
                if (status.IsTelemetryEnabled != (settings as BaseEpdSettings).IsTelemetryEnabled)
                {
                    try
                    {
                        // NB: we currently can't enable just chirp mode no other feature will be affected, 
                        // so we always set telemetry mode to ON, regardless.
                        await this.WriteTelemetryState(
                            token,
                            status.Mk2Config,
                            TelemetryMode.On,
                            (settings as BaseEpdSettings).IsTelemetryEnabled).ConfigureAwait(false);
                    }
                    catch (DosemeterException e)
                    {
                        log.Warn(m => m("Unable to enable/disable telemetry on {0}. This may not be supported on this particular device. {1} ({2})", this, e.Message, e.ErrorCode));
                        response.AddWarning(e);
                    }
                    catch (Exception e)
                    {
                        log.Error(m => m("Unexpected error whilst trying to enable/disable telemetry on {0}. This may not be supported on this particular device. {1}", this, e.Message));
                        throw;
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// Sets the calibration due date
        /// </summary>
        /// <param name="calibrationDueDate"></param>
        /// <param name="token"></param>
        /// <returns></returns>

        public async Task<EpdIssueReturnResponse> SetCalibrationDueDate(DateTime calibrationDueDate, CancellationToken token, byte? accessLevel = null, string password = null)
        {
            // Only TruDose devices are written to. For other generations the response comes back
            // empty and nothing is sent.
            var response = new EpdIssueReturnResponse();

            if (EpdGeneration == EpdGeneration.TruDose)
            {
                try
                {
                    // A null accessLevel on TruDose skips setting the access level. A
                    // DosemeterException only becomes a warning, and the write below still goes
                    // ahead.
                    if (accessLevel.HasValue)
                    {
                        await this.SetAccessLevel((TruDoseAccessLevel)accessLevel.Value, password, token).ConfigureAwait(false);
                    }
                }
                catch (DosemeterException e)
                {
                    log.Warn(m => m("Unable to SetAccessLevel {1} ({2})", this, e.Message, e.ErrorCode));
                    response.AddWarning(e);
                }
                catch (Exception e)
                {
                    log.Error(m => m("Unexpected error whilst setting access level {0}. {1}", this, e.Message));
                    throw;
                }

                // Runs after the access-level step even when that step produced a warning. An
                // exception from this write is not caught here.
                await this.WriteCalibrationDueDate(token, calibrationDueDate).ConfigureAwait(false);
            }

            return response;
        }

        /// <summary>
        /// Returns the EPD and resets all data
        /// </summary>
        /// <param name="token">Cancellation token</param>
        /// <returns>EpdIssueReturnResponse, which contains a list of IDosemeterErrors that occurred during the return operation. May be empty</returns>
        public async Task<EpdIssueReturnResponse> Return(CancellationToken token)
        {
            // Warnings collected during the return, only from the telemetry step, are added to
            // this response.
            var response = new EpdIssueReturnResponse();

            // Status is read before the batch, because whether to de-issue or just wipe the wearer
            // ID depends on it.
            var status = await this.ReadStatus(token).ConfigureAwait(false);

            commandController.StartBatch();

            // One batch resets the wearer, doses and peak rates, powers the device off and writes
            // a single zone ID of 0, the one element of new byte[1].
            var batchTasks = new[]
            {
                status.IsIssued()
                    ? this.DeIssueEpd(token)
                    : this.WriteWearerPrimaryId(token, string.Empty), // Wiping the wearer ID (needed for wifi only issue - issue requires a wearer ID)
                this.WriteWearerName(token, string.Empty),
                this.ClearDoses(token),
                this.ClearPeakRates(token),
                this.WriteEpdOnOff(token, false),
                this.WriteZoneIds(token, new byte[1])
            };

            await commandController.CommitBatch(token).ConfigureAwait(false);

            try
            {
                // A failure in any of the reset commands is logged and rethrown, and the telemetry
                // step below is then skipped.
                await Task.WhenAll(batchTasks).ConfigureAwait(false);
            }
            catch (DosemeterException epdEx)
            {
                LogDosemeterException(epdEx);
                throw;
            }
            catch (Exception e)
            {
                log.Error(m => m("An error occured whilst returning {0}.", this), e);
                throw;
            }

            // Telemetry is turned off only if the earlier status showed it on. A
            // DosemeterException here becomes a warning, while anything else is rethrown.
            if (status.IsTelemetryEnabled)
            {
                try
                {
                    // NB: we currently can't enable just chirp mode no other feature will be affected, 
                    // so we always set telemetry mode to ON, regardless.
                    await this.WriteTelemetryState(
                        token,
                        status.Mk2Config,
                        TelemetryMode.On,
                        false).ConfigureAwait(false);
                }
                catch (DosemeterException e)
                {
                    log.Warn(m => m("Unable to disable telemetry on {0}. This may not be supported on this particular device. {1} ({2})", this, e.Message, e.ErrorCode));
                    response.AddWarning(e);
                }
                catch (Exception e)
                {
                    log.Error(m => m("Unexpected error whilst trying to disable telemetry on {0}. This may not be supported on this particular device. {1}", this, e.Message));
                    throw;
                }
            }

            return response;
        }

        /// <summary>
        /// Reads a profile of dose and dose rates samples.
        /// Will yield data as it is received.
        /// </summary>
        public Task ReadDoseProfile(DateTime startTime, DateTime endTime, DateTime readTime, TimeSpan timeOffset,
            Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, Func<double, Task> onProgressPercent, CancellationToken cancellationToken)
            => this.ReadDoseProfile(cancellationToken, startTime, endTime, readTime, timeOffset, onMeasurementReceived, onProgressPercent);

        /// <summary>
        /// Starts a display test on TruDose. Blocks for the duration of the test.
        /// Turns the EPD off before the test, then turns it back on after.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="duration"></param>
        public async Task StartDisplayTest(CancellationToken token, int? duration = null)
        {
            log.Info(m => m("Starting display test..."));
            log.Info(m => m("Starting read EPD on/off status..."));
            // GetEpdStatus also writes the clock on TruDose before this test.
            var status = await this.GetEpdStatus(token).ConfigureAwait(false);

            var isEpdOn = status.OperatingStatus.HasFlag(OperatingStatus.EpdOn);
            log.Info(m => m("Finished reading EPD on/off status."));

            if (EpdGeneration == EpdGeneration.TruDose)
            {
                log.Info(m => m("Reading display config..."));
                // The current display configuration is saved so it can be written back after the
                // test.
                var originalDisplayConfig = await this.ReadDisplayConfig(token).ConfigureAwait(false);
                log.Info(m => m("Finished reading display config."));

                var testDisplayConfig = new DisplayConfig()
                {
                    BackLightEnabled     = true,
                    BackLightPeriod      = duration!.Value,
                    OffModeDisplayEnabled = true,
                    OffModeDisplayId     = OffModeDisplayId.UserBitmap,
                    GraphicId            = GraphicId.OffModeText,
                };

                // The test graphic is written before the display config that points at it. After
                // the test, its size is written as 0 by 0.
                await this.WriteTruDoseTestDisplay(token, testDisplayConfig.GraphicId).ConfigureAwait(false);

                log.Info(m => m("Writing test display config..."));
                await this.WriteDisplayConfig(testDisplayConfig, token).ConfigureAwait(false);
                log.Info(m => m("Finished writing test display config."));

                // The device is switched off only if it was on, and only that case is switched
                // back on at the end.
                if (isEpdOn)
                {
                    log.Info(m => m("Turning off EPD..."));
                    await this.WriteEpdOnOff(token, false);
                    log.Info(m => m("EPD turned off."));
                }
                else
                {
                    log.Info(m => m("EPD already off."));
                }

                log.Info(m => m("Triggering backlight..."));
                await this.TriggerBacklight(token).ConfigureAwait(false);
                // Waits the full test duration in seconds. The token is not passed to this delay.
                await Task.Delay(TimeSpan.FromSeconds(duration.Value)).ConfigureAwait(false);

                log.Info(m => m("Restoring original display config..."));
                await this.WriteDisplayConfig(originalDisplayConfig, token).ConfigureAwait(false);
                log.Info(m => m("Finished Restoring original display config."));


                await this.WriteGraphicSize(token, testDisplayConfig.GraphicId, 0, 0);
            }
            else if (EpdGeneration == EpdGeneration.Mk2)
            {
                log.Info(m => m("Starting read A2 config..."));
                var originalA2Config = await this.ReadMk2A2Config(token).ConfigureAwait(false);
                log.Info(m => m("Finished reading A2 config."));

                log.Info(m => m("Starting write off mode display text in A2 config..."));

                // Starts from a new, default Mk2A2Config, and only OffDisplay is set. The original
                // config read above is written back after the test.
                var mk2A2Config = new Mk2A2Config();

                // The hex digit parses to 8. Shifting it left by 4 and OR-ing with itself gives
                // 0x88, and repeating that byte in both halves gives OffDisplay 0x8888.
                var c = Convert.ToByte("8", 16);
                var d = (byte)((c << 4) | c);

                mk2A2Config.OffDisplay = (UInt16)((d << 8) | d);

                await this.WriteMk2A2Config(token, mk2A2Config);
                var testConfig = await this.ReadMk2A2Config(token).ConfigureAwait(false);
                log.Info(m => m("Finished writing off mode display text in A2 config."));

                if (isEpdOn)
                {
                    log.Info(m => m("Turning off EPD..."));
                    await this.WriteEpdOnOff(token, false);
                    log.Info(m => m("EPD turned off."));
                }
                else
                {
                    log.Info(m => m("EPD already off."));
                }

                log.Info(m => m("Starting test delay."));
                await Task.Delay(TimeSpan.FromSeconds(duration.Value)).ConfigureAwait(false);
                log.Info(m => m("Finished test delay."));

                log.Info(m => m("Starting restore A2 config with previous off mode display..."));
                await this.WriteMk2A2Config(token, originalA2Config).ConfigureAwait(false);
                log.Info(m => m("Finished restoring A2 config."));
            }

            // Restores the power state recorded at the start. A device that was off stays off.
            if (isEpdOn)
            {
                log.Info(m => m("Turning EPD back on..."));
                await this.WriteEpdOnOff(token, true);
                log.Info(m => m("EPD turned on."));
            }
            else
            {
                log.Info(m => m("EPD remains off.."));
            }
            log.Info(m => m("Finished testing display."));
        }

        /// <summary>
        /// Sets the access level on TruDose EPDs.
        /// </summary>
        /// <param name="levelId"></param>
        public async Task SetAccessLevel(byte levelId, string password, CancellationToken token)
        {
            if (EpdGeneration == EpdGeneration.TruDose)
            {
                try
                {
                    // The cast makes this call bind to the overload taking TruDoseAccessLevel
                    // rather than back into this byte overload.
                    await this.SetAccessLevel((TruDoseAccessLevel)levelId, password, token).ConfigureAwait(false);
                }
                catch (DosemeterException e)
                {
                    log.Warn(m => m("Unable to SetAccessLevel {1} ({2})", this, e.Message, e.ErrorCode));
                }
                catch (Exception e)
                {
                    log.Error(m => m("Unexpected error whilst setting access level {0}. {1}", this, e.Message));
                    throw;
                }
            }
        }

        /// <summary>
        /// UnexpectedError gets a message that suggests the device may have been removed and omits
        /// LogMessage. Every other code logs the exception's LogMessage.
        /// </summary>
        private void LogDosemeterException(DosemeterException epdEx)
        {
            switch (epdEx.ErrorCode)
            {
                case DosemeterExceptionMessage.UnexpectedError:
                    log.Error(m => m(
                        "{0} returned a {1} error code from command {2}. {0} may have been removed.",
                        this,
                        epdEx.ErrorCode,
                        epdEx.Source));
                    break;
                default:
                    log.Error(m => m(
                        "{0} returned a {1} error code from command {2}. {3}",
                        this,
                        epdEx.ErrorCode,
                        epdEx.Source,
                        epdEx.LogMessage));
                    break;
            }
        }

        /// <summary>
        /// The power-on write and the type read share one batch. Both tasks are awaited so that a
        /// failed power-on surfaces, not only a failed type read.
        /// </summary>
        private async Task<EpdType> PowerOnAndGetEpdType(CancellationToken token)
        {
            commandController.StartBatch();

            var powerOnTask = this.WriteEpdOnOff(token, true);
            var epdTypeTask = this.ReadEpdType(token);

            await commandController.CommitBatch(token).ConfigureAwait(false);

            await Task.WhenAll(powerOnTask, epdTypeTask).ConfigureAwait(false);

            var epdType = await epdTypeTask.ConfigureAwait(false);

            return epdType;
        }

        /// <summary>
        /// Writes the time and requests the EPD status
        /// </summary>
        /// <param name="token">Cancellation token</param>
        /// <returns></returns>
        private async Task<EpdStatus> GetEpdStatus(CancellationToken token)
        {
            commandController.StartBatch();

            // Only TruDose clocks are set to host UTC, queued ahead of the status read in the same
            // batch. Other generations get a completed placeholder task.
            var writeClockTask = EpdGeneration == EpdGeneration.TruDose
                ? this.WriteRealTimeClock(token, DateTime.UtcNow)
                : Task.CompletedTask;

            var statusTask = this.ReadStatus(token);

            await commandController.CommitBatch(token).ConfigureAwait(false);

            // Both tasks are awaited so that a failed clock write is not lost. The status read
            // result is returned only when both succeed.
            await Task.WhenAll(writeClockTask, statusTask).ConfigureAwait(false);

            var status = await statusTask.ConfigureAwait(false);

            return status;
        }

        private void ValidateStatus(EpdStatus status)
        {
            // This logic is to prevent EPDs being issued with a faulted status
            // The faults we are checking for can be removed by the end-user during configuration

            if (StatusExtensions.IsFaulty(status.ErrorStatus, status.AlarmStatus))
            {
                var messageCode = StatusExtensions.FaultMessage(status.ErrorStatus, status.AlarmStatus);
                var epdException = new DosemeterException(messageCode);
                log.Error(m => m("{0} has a fault status that prevents issue: {1}", this, messageCode.GetDescription()));
                throw epdException;
            }

            // Being already issued is not an error. Issue de-issues the device in its batch, so
            // only a warning is logged here.
            if (status.IsIssued())
            {
                // Can just be removed silently.
                log.Warn(m => m("{0} is already issued. Recorded dose data will be cleared from {0}.", this));
            }
        }

        public GetSupportedFeaturesResponse GetSupportedFeatures()
        {
            return new GetSupportedFeaturesResponse
            {
                SupportedFeatures = EpdGeneration switch
                {
                    EpdGeneration.Mk2 => MK2_EPD_SUPPORTED_FEATURES,
                    EpdGeneration.TruDose => TRUDOSE_EPD_SUPPORTED_FEATURES,
                    _ => throw new NotSupportedException($"Unsupported EPD generation: {EpdGeneration}"),
                }
            };
        }

        public async Task<GetConfigurationStatusResponse> GetConfigurationStatus(CancellationToken cancellationToken)
        {
            // Reading status this way also writes the clock on TruDose.
            var status = await GetEpdStatus(cancellationToken).ConfigureAwait(false);

            return new GetConfigurationStatusResponse
            {
                Status = (
                        0 |
                        (status.OperatingStatus.HasFlag(OperatingStatus.EpdOn) ? ConfigurationStatus.PoweredOn : 0) |
                        (status.IsTelemetryEnabled ? ConfigurationStatus.TelemetryEnabled : 0) |
                        ((EpdGeneration == EpdGeneration.Mk2 && status.Mk2Config.ChirpRate > 0) || (EpdGeneration == EpdGeneration.TruDose && status.IsChirpEnabled) ? ConfigurationStatus.ChirpEnabled : 0) |
                        (status.IsIssued() ? ConfigurationStatus.Issued : 0)
                ),
            };
        }

        /// <summary>
        /// Fails fast with OperationCanceledException once the device is disconnected, before the
        /// command controller is used.
        /// </summary>
        internal async Task<TResponseType> SendCommand<TResponseType>(Command command, CancellationToken token)
            where TResponseType : CommandDataResponse
        {
            if (!IsConnected)
            {
                throw new OperationCanceledException($"Unable to send command {command.CommandId} to {DisplayName} because it is no longer in session (i.e. it is disconnected).");
            }

            var commandData = await commandController.SendCommand(SerialNumberInt, token, command).ConfigureAwait(false);

            // Only the first CommandData is checked and returned. An empty or null-first response,
            // or one of another type, throws InvalidCastException, and its message names the type
            // it got or 'null'.
            if (!(commandData.FirstOrDefault() is TResponseType response))
            {
                throw new InvalidCastException($"The response type {commandData?.FirstOrDefault()?.GetType().Name ?? "'null'"} does not match expected type " +
                                               $"{typeof(TResponseType).Name} for this command {command.CommandId}.");
            }

            return response;
        }

        /// <summary>
        /// Returns every CommandData untyped, leaving the caller to match responses to commands.
        /// </summary>
        internal async Task<CommandData[]> SendCommands(Command[] commands, CancellationToken token)
        {
            if (!IsConnected)
            {
                // The error lists every command ID, joined with ", " and with " and " before the
                // last.
                throw new OperationCanceledException($"Unable to send commands {commands.Select(m => m.CommandId).StringJoin(", ", " and ")} to {DisplayName} because it is no longer in session (i.e. it is disconnected).");
            }

            var commandData = await commandController.SendCommand(SerialNumberInt, token, commands).ConfigureAwait(false);

            return commandData;
        }

        internal void AwaitRemoval(TimeSpan endSessionBeepDuration)
        {
            // Delegates to the session controller and passes the end-of-session beep duration
            // through.
            sessionController.AwaitRemoval(endSessionBeepDuration);
        }

        /// <summary>
        /// The uint argument from SessionTimeout is ignored. Any timeout of this session removes
        /// the device.
        /// </summary>
        private void OnSessionTimeout(object sender, uint e)
        {
            DeviceRemoved();
        }

        internal void DeviceRemoved()
        {
            // The flag is cleared before Removed fires, so any send made from a handler, or
            // afterwards, is refused by SendCommand and SendCommands.
            IsConnected = false;
            Removed?.Invoke(this, EventArgs.Empty);
        }
    }
}
