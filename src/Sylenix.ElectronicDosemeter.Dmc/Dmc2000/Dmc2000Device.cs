/*
 * Carries a DMC2000-series dosemeter through reading, issue, threshold transfer and return by
 * taking one combined read of assignment, measurements and thresholds, building new flag and value
 * records from it, and sending each record as a write request. Every write goes through
 * SendWriteRequestWithRetryPolicy, which runs SendRequest under the static WriteRetryPolicy shared
 * by all instances. Issue has the longest path: it checks status and thresholds, optionally pauses
 * the dosemeter, then writes thresholds, assignment, zeroed measurements and user area in that
 * order. It then waits one second and compares a fresh read against the written records in
 * ValidateAllWrites. Operations outside the four supported feature flags throw
 * NotImplementedException.
 */
using Sylenix.CS.Universal.Policies;
using Sylenix.ElectronicDosemeter.Dmc.Abstractions;
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Extensions;
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Requests;
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Responses.ResponseData;
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Serialization;
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;
using Sylenix.ElectronicDosemeter.Dmc.Resources;
using Sylenix.Logging;
using Sylenix.Reflection;
using Microsoft.Extensions.Logging;
using QualaNor.Providers;
using QualaNor.SensorTypes.Dmc;
using QualaNor.SensorTypes.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000;

///<inheritdoc/>
public class Dmc2000Device : DmcDeviceBase
{
    /// <summary>
    /// Assigned only in the constructor, which rejects null, so it is never null on a constructed
    /// device; internal, so code elsewhere in the assembly can reach the reader.
    /// </summary>
    internal readonly Dmc2000Reader dmc2000Reader;

    /// <inheritdoc/>
    public const DosemeterFeatures DMC2000_SUPPORTED_FEATURES =
        DosemeterFeatures.TransferSet |
        DosemeterFeatures.ReadTransfer |
        DosemeterFeatures.ReadDose |
        DosemeterFeatures.IssueReturn;

    private const int DEFAULT_THRESHOLD = 99900;

    /// <summary>
    /// Expression-bodied, so LogHelper.GetLogger is called on every use of log rather than once per
    /// class.
    /// </summary>
    private static ILogger log => LogHelper.GetLogger<Dmc2000Device>();

    /// <summary>
    /// Static and settable, so one policy is shared by every Dmc2000Device, and replacing it
    /// changes retry behaviour for all devices at once. The default allows four attempts with a 250
    /// ms linear backoff and also retries after exceptions. SendWriteRequestWithRetryPolicy decides
    /// success from its own captured flag, not from what the policy returns.
    /// </summary>
    public static RetryPolicy WriteRetryPolicy { get; set; } = new RetryPolicy(
        maxAttempts: 4,
        retryDelay: TimeSpan.FromMilliseconds(250),
        allowRetryOnException: true,
        backoffType: BackoffType.Linear
    );

    /// <summary>
    /// Appears only as the denominator in the attempt log messages and is not read by the policy,
    /// so it must be kept equal to WriteRetryPolicy's attempt count by hand for those messages to
    /// stay accurate.
    /// </summary>
    private const int MAX_WRITE_ATTEMPTS = 4;

    ///<inheritdoc/>
    public Dmc2000Device(Dmc2000Reader dmc2000Reader, DmcConnectionInfo connectionInfo) : base(connectionInfo)
    {
        // connectionInfo is handed to the base class; a null reader fails here with
        // ArgumentNullException.
        this.dmc2000Reader = dmc2000Reader ?? throw new ArgumentNullException(nameof(dmc2000Reader));
    }

    ///<inheritdoc/>
    public override async Task<QualaNor.SensorTypes.SensorResult> Read(System.Threading.CancellationToken token)
    {
        // A single combined read supplies every field of the result, so assignment, measurements
        // and thresholds come from one response; nothing is written to the dosemeter.
        Dmc2000AssignmentMeasurementsThresholdsResponseData dmc2000AssignmentMeasurementsThresholdsResponseData =
            await this.ReadAssignmentMeasurementsThresholds(token).ConfigureAwait(false);

        // Timestamp comes from the host clock in UTC, not from the device. IsIssued and
        // DeviceStatus both come from the operating-mode flags, with InRun only when
        // DosimeterInRun is set and None otherwise. The int cast truncates the elapsed time, so 1
        // min 30.8 s gives 90. PrimaryRate is reported as Hp10PeakRate.
        QualaNor.SensorTypes.Dmc.DmcResult dmcResult = new()
        {
            SerialNo            = this.SerialNumber,
            Timestamp           = DateTime.UtcNow,
            Hp10Dose            = (double)dmc2000AssignmentMeasurementsThresholdsResponseData.Measurements.PrimaryDose,
            WearerId            = dmc2000AssignmentMeasurementsThresholdsResponseData.Assignment.Identity,
            TaskId              = dmc2000AssignmentMeasurementsThresholdsResponseData.Assignment.TaskId,
            IsIssued            = dmc2000AssignmentMeasurementsThresholdsResponseData.Measurements.AssignmentAndOperatingMode.HasFlag(Dmc2000AssignmentAndOperatingMode.DosimeterAssigned),
            Hp10DoseAlarmThreshold = dmc2000AssignmentMeasurementsThresholdsResponseData.Thresholds.PrimaryDoseThreshold,
            Hp10DoseRateAlarmThreshold = dmc2000AssignmentMeasurementsThresholdsResponseData.Thresholds.PrimaryRateThreshold,
            Hp10DoseRateWarningThreshold = dmc2000AssignmentMeasurementsThresholdsResponseData.Thresholds.PrimaryRateWarning,
            Hp10PeakRate        = dmc2000AssignmentMeasurementsThresholdsResponseData.Measurements.PrimaryRate,
            Model               = DmcModel,
            DeviceStatus        = dmc2000AssignmentMeasurementsThresholdsResponseData.Measurements.AssignmentAndOperatingMode.HasFlag(Dmc2000AssignmentAndOperatingMode.DosimeterInRun) ? QualaNor.SensorTypes.Dmc.DmcDeviceStatus.InRun : QualaNor.SensorTypes.Dmc.DmcDeviceStatus.None,
            AlarmStatus         = dmc2000AssignmentMeasurementsThresholdsResponseData.Measurements.ConvertDmc2000AlarmStatus(),
            ErrorStatus         = dmc2000AssignmentMeasurementsThresholdsResponseData.Measurements.ConvertDmc2000ErrorStatus(),
            DoseTimeSeconds     = (int)dmc2000AssignmentMeasurementsThresholdsResponseData.Measurements.ElapsedTime.TotalSeconds
        };

        return dmcResult;
    }

    ///<inheritdoc/>
    public override async Task<EpdIssueReturnResponse> Issue(
        string wearerId,
        string wearerName,
        string activityCode,
        QualaNor.SensorTypes.SensorSettings settings,
        System.Threading.CancellationToken token,
        byte? zoneId = null,
        Unit<DoseRate> doseRateUnit = null)
    {
        // Order matters: status and thresholds are checked before any write, so a faulty dosemeter
        // or an out-of-range setting throws while the device is untouched. After the first write,
        // a failed write throws from SendWriteRequestWithRetryPolicy and leaves the earlier writes
        // on the device.
        log.Info("Starting Issue...");
        // Only DmcSettings carry the threshold and telemetry values used below, so any other
        // settings type throws, and so does null, because a null reference does not match the type
        // pattern.
        if(settings is not DmcSettings epdSettings)
        {
            throw new ArgumentException("The settings must be of type DmcSettings.", nameof(settings));    
        }

        EpdIssueReturnResponse result = new();

        log.Info("Starting read EPD status before issue...");
        // Status comes from a separate read and is used only for the checks in ValidateStatus, not
        // for the records written below.
        Dmc2000StatusData dmc2000StatusData = await this.ReadStatus(token).ConfigureAwait(false);
        this.ValidateStatus(dmc2000StatusData);
        log.Info("Finished read EPD status before issue.");

        this.ValidateThresholds(epdSettings);

        log.Info("Starting Read Assignment Measurements Thresholds...");

        // This snapshot is reused for every record written below, including the pause write. The
        // flags, detector configuration, HistoryControl and Flags written back are therefore those
        // read here, not values re-read after the pause.
        Dmc2000AssignmentMeasurementsThresholdsResponseData readAssignmentData =
            await this.ReadAssignmentMeasurementsThresholds(token).ConfigureAwait(false);

        log.Info("Finished Read Assignment Measurements Thresholds.");

        log.Info("Starting Read User Area...");
        // The user area is read so that DisplayFlags, UserDefinedData and the four messages can be
        // written back unchanged; only DisplayText and WearerName are replaced.
        Dmc2000UserAreaData readUserArea = await this.ReadUserArea(token).ConfigureAwait(false);

        log.Info("Finished Read User Area.");
        // A dosemeter in run is first unassigned and paused, with its dose, rate and elapsed time
        // written back as read. The accumulated values therefore stay on the device until the
        // zeroing write further down. A dosemeter not in run skips this write.
        if (readAssignmentData.Measurements.AssignmentAndOperatingMode.HasFlag(Dmc2000AssignmentAndOperatingMode.DosimeterInRun))
        {
            log.Info("Dosimeter is currently in run mode, proceeding to write unassigned and pause mode...");
            log.Info(m => m("Dose: {0} mSv, Rate: {1} mSv/h", readAssignmentData.Measurements.PrimaryDose, readAssignmentData.Measurements.PrimaryRate));
            log.Info(m => m("Wearer: {0}, ID: {1}", readUserArea.WearerName, readAssignmentData.Assignment.Identity));

            Dmc2000AssignmentAndOperatingMode assignmentMode = readAssignmentData.Measurements.AssignmentAndOperatingMode;
            assignmentMode &= ~Dmc2000AssignmentAndOperatingMode.DosimeterAssigned;
            assignmentMode &= ~Dmc2000AssignmentAndOperatingMode.DosimeterInRun;

            Dmc2000MeasurementsData writeMeasurementsData = new()
            {
                PrimaryAlarmsAndOperationalStatus   = readAssignmentData.Measurements.PrimaryAlarmsAndOperationalStatus,
                AssignmentAndOperatingMode          = assignmentMode, // Clear both set assignment and set in run mode
                SecondaryAlarmsAndCalibrationStatus = readAssignmentData.Measurements.SecondaryAlarmsAndCalibrationStatus,
                SystemFaultsAndTransmissionSettings = readAssignmentData.Measurements.SystemFaultsAndTransmissionSettings,
                DetectorConfiguration               = readAssignmentData.Measurements.DetectorConfiguration,
                PrimaryDose                         = readAssignmentData.Measurements.PrimaryDose,
                PrimaryRate                         = readAssignmentData.Measurements.PrimaryRate,
                ElapsedTime                         = readAssignmentData.Measurements.ElapsedTime,
            };

            // This pause write is not part of the read-back check at the end; only the later
            // measurements write is checked.
            await this.SendWriteRequestWithRetryPolicy(
                Dmc2000FunctionRequestId.WritePrimaryMeasurements,
                writeMeasurementsData.ToPayload(),
                token).ConfigureAwait(false);

            log.Info("Finished write unassigned and pause mode.");
        }
        else
        {
            log.Info("Dosimeter is already in pause mode, skipping set to pause mode.");
        }

        log.Info("Starting Write Primary alarm thresholds...");

        // Thresholds are written before the assignment and measurements, and the returned record
        // is kept for the read-back comparison.
        Dmc2000ThresholdsData thresholdData = await this.WritePrimaryThresholds(epdSettings, readAssignmentData, token).ConfigureAwait(false);

        log.Info("Finished Write Primary alarm thresholds.");

        log.Info("Starting Write Primary Measurements and Write Assignment...");

        // Telemetry is only ever added here: the bit is set when the settings enable telemetry and
        // the bit was clear. A bit already set stays set even when the settings disable telemetry,
        // and the else branch covers both of those other cases.
        Dmc2000SystemFaultsAndTransmissionSettings systemFaults = readAssignmentData.Measurements.SystemFaultsAndTransmissionSettings;
        if (!systemFaults.HasFlag(Dmc2000SystemFaultsAndTransmissionSettings.TelemetryTransmissionOn) &&
            epdSettings.IsTelemetryEnabled)
        {
            log.Info("Turning Telemetry on...");
            systemFaults = readAssignmentData.Measurements.SystemFaultsAndTransmissionSettings | Dmc2000SystemFaultsAndTransmissionSettings.TelemetryTransmissionOn;
        }
        else
        {
            log.Info("Telemetry is already on.");
        }

        // Dose and rate alarms are cleared for the new wearer, and the other primary status bits
        // pass through as read. For example, a read value with DoseAlarm and one other bit set is
        // written with only that other bit.
        Dmc2000PrimaryAlarmsAndOperationalStatus primaryAlarmsAndOperationalStatus = readAssignmentData.Measurements.PrimaryAlarmsAndOperationalStatus
            & ~Dmc2000PrimaryAlarmsAndOperationalStatus.DoseAlarm
            & ~Dmc2000PrimaryAlarmsAndOperationalStatus.RateAlarm;

        // Warnings and the time-related alarms are cleared the same way, leaving calibration and
        // the remaining secondary bits as read.
        Dmc2000SecondaryAlarmsAndCalibrationStatus secondaryAlarmsAndCalibrationStatus = readAssignmentData.Measurements.SecondaryAlarmsAndCalibrationStatus
            & ~Dmc2000SecondaryAlarmsAndCalibrationStatus.DoseWarning
            & ~Dmc2000SecondaryAlarmsAndCalibrationStatus.RateWarning
            & ~Dmc2000SecondaryAlarmsAndCalibrationStatus.TimeAlarm
            & ~Dmc2000SecondaryAlarmsAndCalibrationStatus.TimeGreaterThan100Hours;

        // Sets the issued state, assigned and in run, from the originally read mode whether or not
        // the pause write above happened.
        Dmc2000AssignmentAndOperatingMode assignmentAndOperatingMode = readAssignmentData.Measurements.AssignmentAndOperatingMode;
        assignmentAndOperatingMode |= Dmc2000AssignmentAndOperatingMode.DosimeterAssigned | Dmc2000AssignmentAndOperatingMode.DosimeterInRun;
        assignmentAndOperatingMode &= ~Dmc2000AssignmentAndOperatingMode.ChangePending; // Dose read in TransferAndDose operation

        // Dose, rate and elapsed time restart from zero. ValidateAllWrites later expects a
        // read-back dose and rate of exactly zero and an elapsed time within 10 s of zero.
        Dmc2000MeasurementsData writePrimaryMeasurementsData = new()
        {
            PrimaryAlarmsAndOperationalStatus   = primaryAlarmsAndOperationalStatus,
            AssignmentAndOperatingMode          = assignmentAndOperatingMode,
            SecondaryAlarmsAndCalibrationStatus = secondaryAlarmsAndCalibrationStatus,
            SystemFaultsAndTransmissionSettings = systemFaults,
            DetectorConfiguration               = readAssignmentData.Measurements.DetectorConfiguration,
            PrimaryDose                         = 0,
            PrimaryRate                         = 0,
            ElapsedTime                         = TimeSpan.Zero
        };

        // now is UTC, so AssignmentDate is the UTC calendar date; an issue at 23:30 UTC records
        // that day even where local time has passed midnight. The same instant is written as
        // IssueDateTime and is compared back at whole-second precision.
        DateTimeOffset now = DateTimeOffset.UtcNow;
        DateOnly assignmentDate = DateOnly.FromDateTime(now.DateTime);

        // HistoryControl and Flags are carried over from the read, TaskId takes activityCode and
        // Identity takes wearerId.
        Dmc2000AssignmentData assignmentData = new()
        {
            HistoryControl   = readAssignmentData.Assignment.HistoryControl,
            Flags            = readAssignmentData.Assignment.Flags,
            TaskId           = activityCode,
            Identity         = wearerId,
            AssignmentDate   = assignmentDate,
            IssueDateTime    = now
        };

        // The assignment is written before the measurements that set the in-run and assigned
        // flags, so the new assignment is in place before the dosemeter is marked as issued.
        await this.SendWriteRequestWithRetryPolicy(
                   Dmc2000FunctionRequestId.WriteAssignment,
                   assignmentData.ToPayload(),
                   token).ConfigureAwait(false);

        await this.SendWriteRequestWithRetryPolicy(
                   Dmc2000FunctionRequestId.WritePrimaryMeasurements,
                   writePrimaryMeasurementsData.ToPayload(),
                   token).ConfigureAwait(false);

        log.Info("Finished Write Primary Measurements and Assignment.");

        log.Info("Starting Write User Area...");

        // DisplayText shows wearerId rather than the name. The read-back compares the trimmed
        // device text with wearerId passed through TruncateToLast6.
        Dmc2000UserAreaData userAreaData = new()
        {
            DisplayFlags                        = readUserArea.DisplayFlags,
            DisplayText                         = wearerId,
            UserDefinedData                     = readUserArea.UserDefinedData,
            WearerName                          = wearerName,
            Message1                            = readUserArea.Message1,
            Message2                            = readUserArea.Message2,
            Message3                            = readUserArea.Message3,
            Message4                            = readUserArea.Message4
        };

        await this.SendWriteRequestWithRetryPolicy(
                   Dmc2000FunctionRequestId.WriteUserArea,
                   userAreaData.ToPayload(),
                   token).ConfigureAwait(false);

        log.Info("Finished Write User Area.");

        // A one-second pause before the read-back. It honours the token, so a cancellation here
        // throws TaskCanceledException after every write has already been sent.
        await Task.Delay(1000, token).ConfigureAwait(false);

        // Checks the thresholds, zeroed measurements, assignment and user area against one fresh
        // read; any mismatch throws.
        await this.ValidateAllWrites(new IDmc2000RequestData[] { thresholdData, writePrimaryMeasurementsData, assignmentData, userAreaData }, token).ConfigureAwait(false);
        
        log.Info("Finished Issue.");

        return result;
    }

    ///<inheritdoc/>
    public override async Task Transfer(QualaNor.SensorTypes.SensorSettings settings, System.Threading.CancellationToken token, bool setThresholds = false)
    {
        // As in DmcDevice.Transfer, the settings type is checked even when setThresholds is false,
        // and only the alarm thresholds are written; dose, assignment and telemetry stay as read.
        if (settings is not DmcSettings epdSettings)
        {
            throw new ArgumentException("The settings must be of type DmcSettings.", nameof(settings));
        }

        // Without setThresholds nothing is read or written, and Transfer returns at once.
        if (setThresholds)
        {
            this.ValidateThresholds(epdSettings);

            // The thresholds are written as in Issue, keeping the time threshold as read.
            Dmc2000AssignmentMeasurementsThresholdsResponseData readAssignmentData =
                await this.ReadAssignmentMeasurementsThresholds(token).ConfigureAwait(false);

            // The returned record is discarded; unlike Issue, no read-back compares what was
            // written.
            await this.WritePrimaryThresholds(epdSettings, readAssignmentData, token).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Writes the settings' primary thresholds, for Issue and Transfer, and returns what was
    /// written. The dose warning falls back to the alarm threshold when no warning is set. The
    /// casts to uint rely on ValidateThresholds having rejected negatives and values above 999000;
    /// TimeThreshold is kept as read.
    /// </summary>
    private async Task<Dmc2000ThresholdsData> WritePrimaryThresholds(DmcSettings epdSettings, Dmc2000AssignmentMeasurementsThresholdsResponseData readAssignmentData, System.Threading.CancellationToken token)
    {
        // With a dose alarm of 2000 and no dose warning set, both PrimaryDoseThreshold and
        // PrimaryDoseWarning are written as 2000.
        Dmc2000ThresholdsData thresholdData = new()
        {
            PrimaryDoseThreshold                = (uint)epdSettings.Hp10DoseAlarmThreshold,
            PrimaryDoseWarning                  = (uint)(epdSettings.Hp10DoseWarningThreshold ?? epdSettings.Hp10DoseAlarmThreshold),
            PrimaryRateThreshold                = (uint)epdSettings.Hp10DoseRateAlarmThreshold,
            PrimaryRateWarning                  = (uint)epdSettings.Hp10DoseRateWarningThreshold,
            TimeThreshold                       = readAssignmentData.Thresholds.TimeThreshold,
        };

        await this.SendWriteRequestWithRetryPolicy(
            Dmc2000FunctionRequestId.WritePrimaryThresholds,
            thresholdData.ToPayload(),
            token).ConfigureAwait(false);

        return thresholdData;
    }

    ///<inheritdoc/>
    public override async Task<EpdIssueReturnResponse> Return(System.Threading.CancellationToken token)
    {
        // Return clears the in-run and assigned flags and zeroes dose, rate and elapsed time in a
        // single measurements write. Alarm bits, telemetry and detector configuration are written
        // back as read, and neither the assignment record nor the user area is written. The read
        // dose is only logged, not placed in the returned result.
        log.Info("Starting Return...");

        EpdIssueReturnResponse               result = new();

        log.Info("Starting Read Assignment Measurements Thresholds...");

        Dmc2000AssignmentMeasurementsThresholdsResponseData readAssignmentData =
                   await this.ReadAssignmentMeasurementsThresholds(token).ConfigureAwait(false);

        log.Info("Finished Read Assignment Measurements Thresholds.");

        log.Info(m => m("Dose: {0} mSv, Rate: {1} mSv/h", readAssignmentData.Measurements.PrimaryDose, readAssignmentData.Measurements.PrimaryRate));

        log.Info("Starting Write Primary Measurements...");

        Dmc2000AssignmentAndOperatingMode assignmentMode = readAssignmentData.Measurements.AssignmentAndOperatingMode;
        assignmentMode &= ~Dmc2000AssignmentAndOperatingMode.DosimeterInRun;
        assignmentMode &= ~Dmc2000AssignmentAndOperatingMode.DosimeterAssigned;

        Dmc2000MeasurementsData writePrimaryMeasurementsData = new()
        {
            PrimaryAlarmsAndOperationalStatus = readAssignmentData.Measurements.PrimaryAlarmsAndOperationalStatus,
            AssignmentAndOperatingMode = assignmentMode,
            SecondaryAlarmsAndCalibrationStatus = readAssignmentData.Measurements.SecondaryAlarmsAndCalibrationStatus,
            SystemFaultsAndTransmissionSettings = readAssignmentData.Measurements.SystemFaultsAndTransmissionSettings,
            DetectorConfiguration = readAssignmentData.Measurements.DetectorConfiguration,
            PrimaryDose = 0,
            PrimaryRate = 0,
            ElapsedTime = TimeSpan.Zero
        };

        // No read-back follows, unlike Issue; if no attempt gets a response,
        // SendWriteRequestWithRetryPolicy throws.
        await this.SendWriteRequestWithRetryPolicy(
                   Dmc2000FunctionRequestId.WritePrimaryMeasurements,
                   writePrimaryMeasurementsData.ToPayload(),
                   token).ConfigureAwait(false);

        log.Info("Finished Write Primary Measurements.");

        return result;
    }

    ///<inheritdoc/>
    public override Task<EpdIssueReturnResponse> Configure(ConfigureOptions options,
                                                           DateTimeOffset? clock,
                                                           QualaNor.SensorTypes.SensorSettings settings,
                                                           System.Threading.CancellationToken token)
    {
        // Throws on every call, as do SetCalibrationDueDate, GetConfigurationStatus,
        // ReadDoseProfile, StartDisplayTest and SetAccessLevel below. GetSupportedFeatures reports
        // only TransferSet, ReadTransfer, ReadDose and IssueReturn.
        throw new NotImplementedException("DMC2000 configuration operations not yet implemented");
    }

    ///<inheritdoc/>
    public override Task<EpdIssueReturnResponse> SetCalibrationDueDate(DateTime calibrationDueDate, System.Threading.CancellationToken token, byte? accessLevel = null, string password = null)
    {
        throw new NotImplementedException("DMC2000 calibration date setting not yet implemented");
    }

    ///<inheritdoc/>
    public override GetSupportedFeaturesResponse GetSupportedFeatures() =>
        new GetSupportedFeaturesResponse { SupportedFeatures = DMC2000_SUPPORTED_FEATURES };

    ///<inheritdoc/>
    public override Task<GetConfigurationStatusResponse> GetConfigurationStatus(System.Threading.CancellationToken cancellationToken)
    {
        throw new NotImplementedException("DMC2000 configuration status not yet implemented");
    }

    ///<inheritdoc/>
    public override Task ReadDoseProfile(DateTime startTime,
                                         DateTime endTime,
                                         DateTime readTime,
                                         TimeSpan timeOffset,
                                         Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived,
                                         Func<double, Task> onProgressPercent,
                                         System.Threading.CancellationToken cancellationToken)
    {
        throw new NotImplementedException("DMC2000 dose profile reading not yet implemented");
    }

    ///<inheritdoc/>
    public override Task StartDisplayTest(System.Threading.CancellationToken token, int? testDuration)
    {
        throw new NotImplementedException("DMC2000 display test not yet implemented");
    }

    ///<inheritdoc/>
    public override Task SetAccessLevel(byte levelId, string password, System.Threading.CancellationToken token)
    {
        throw new NotImplementedException("DMC2000 access level setting not yet implemented");
    }

    /// <summary>
    /// Accepts only the DMC2000S and DMC2000X models, as read from DmcModel. Any other model is
    /// logged as an error and throws DosemeterException with EpdNotSupported, with the detail text,
    /// which includes the model display string and serial number, carried in LogMessage.
    /// </summary>
    internal void ValidateDmcType()
    {
        if (this.DmcModel != QualaNor.SensorTypes.Dmc.DmcModel.DMC2000S &&
            this.DmcModel != QualaNor.SensorTypes.Dmc.DmcModel.DMC2000X)
        {
            string message = $"Only DMC2000 S and X devices are supported at this time on device {this.DmcModel.ToDisplayString()}/{this.SerialNumber}";

            log.Error(message);
            DosemeterException exception = new DosemeterException(DosemeterExceptionMessage.EpdNotSupported)
            {
                LogMessage = message,
            };

            throw exception;
        }
    }

    /// <summary>
    /// A fault reported by IsFaulty stops the issue with the DosemeterException code chosen by
    /// FaultMessage, logged with its description. An already assigned dosemeter only produces a
    /// warning, so re-issuing proceeds and Issue then clears that dosemeter's recorded dose.
    /// </summary>
    private void ValidateStatus(Dmc2000StatusData statusData)
    {
        if (statusData.IsFaulty())
        {
            DosemeterExceptionMessage messageCode = statusData.FaultMessage();
            DosemeterException epdException        = new(messageCode);

            log.Error(m => m("{0} has a fault status that prevents issue: {1}", this, messageCode.GetDescription()));
            throw epdException;
        }

        if (statusData.AssignmentAndOperatingMode.HasFlag(Dmc2000AssignmentAndOperatingMode.DosimeterAssigned))
        {
            log.Warn(m => m("{0} is already issued. Recorded dose data will be cleared from {0}.", this));
        }
    }

    /// <summary>
    /// Runs one SendRequest per policy attempt and counts a null response as a failed attempt.
    /// isWriteSuccessful is captured by the lambda and is never reset once true, so the check after
    /// ExecuteAsync shows whether any attempt got a response, regardless of the policy's own
    /// result.
    /// </summary>
    private async Task SendWriteRequestWithRetryPolicy(Dmc2000FunctionRequestId writeRequestId, string writePayload, System.Threading.CancellationToken token)
    {
        int attempt                     = 0;
        bool isWriteSuccessful          = false;
        await WriteRetryPolicy.ExecuteAsync(async () =>
        {
            // attempt counts lambda invocations and is used only in the log text.
            attempt++;
            log.Info(m => m("Sending write request attempt {0}/{1}...", attempt, MAX_WRITE_ATTEMPTS));
            Dmc2000Response response = await this.SendRequest(writeRequestId, token, writePayload, true).ConfigureAwait(false);

            if (response != null)
            {
                log.Info(m => m("Write successful on attempt {0}/{1}.", attempt, MAX_WRITE_ATTEMPTS));
                isWriteSuccessful = true;
            }
            else
            {
                log.Warn(m => m("Write unsuccessful on attempt {0}/{1}.", attempt, MAX_WRITE_ATTEMPTS));
            }
            return isWriteSuccessful;
        }, token).ConfigureAwait(false);

        // Reached when no attempt produced a response; the DosemeterException message names the
        // request and the device's DisplayName.
        if (!isWriteSuccessful)
        {
            log.Error(m => m("Write {1} to {0} failed.", this, writeRequestId));
            string message = $"Write {writeRequestId} to {this.DisplayName} failed.";
            throw new DosemeterException(DosemeterExceptionMessage.ReadScreenTimeoutExpired, message);
        }
    }

    /// <summary>
    /// Reads the dosemeter once more and compares each written record with the read-back, choosing
    /// the checks by record type. Mismatches are collected instead of thrown at once, so one
    /// failure reports every differing field. Each mismatch is logged, and all are thrown together
    /// inside an AggregateException wrapped by a DosemeterException. Returns true only when nothing
    /// differs.
    /// </summary>
    private async Task<bool> ValidateAllWrites(IDmc2000RequestData[] requestDataArray, System.Threading.CancellationToken token)
    {
        log.Info("Starting Read Assignment Measurements...");
        // A single combined read serves the measurement, assignment and threshold checks, so all
        // of them see the same device state.
        Dmc2000AssignmentMeasurementsThresholdsResponseData verificationData =
                   await this.ReadAssignmentMeasurementsThresholds(token).ConfigureAwait(false);

        log.Info("Ending Read Assignment Measurements...");

        log.Info("Starting Read User Area...");
        Dmc2000UserAreaData readUserArea = await this.ReadUserArea(token).ConfigureAwait(false);
        log.Info("Ending Read User Area...");

        List<Exception> errors = new List<Exception>();

        foreach (IDmc2000RequestData requestData in requestDataArray)
        {
            switch (requestData)
            {
                // Dose and rate must match exactly. Elapsed time may differ by up to 10 s in
                // either direction, because Duration takes the absolute difference: writing zero
                // and reading back 00:00:07 passes, while 00:00:12 fails.
                case Dmc2000MeasurementsData measurementsData:
                    if (verificationData.Measurements.PrimaryDose != measurementsData.PrimaryDose)
                        errors.Add(new InvalidOperationException($"PrimaryDose: expected {measurementsData.PrimaryDose}, got {verificationData.Measurements.PrimaryDose}"));
                    if (verificationData.Measurements.PrimaryRate != measurementsData.PrimaryRate)
                        errors.Add(new InvalidOperationException($"PrimaryRate: expected {measurementsData.PrimaryRate}, got {verificationData.Measurements.PrimaryRate}"));
                    TimeSpan elapsedDifference = (verificationData.Measurements.ElapsedTime - measurementsData.ElapsedTime).Duration();
                    TimeSpan tolerance = TimeSpan.FromSeconds(10);
                    if (elapsedDifference > tolerance)
                        errors.Add(new InvalidOperationException($"ElapsedTime: expected {measurementsData.ElapsedTime}, got {verificationData.Measurements.ElapsedTime}"));
                    if (verificationData.Measurements.PrimaryAlarmsAndOperationalStatus != measurementsData.PrimaryAlarmsAndOperationalStatus)
                        errors.Add(new InvalidOperationException($"PrimaryAlarmsAndOperationalStatus: expected {measurementsData.PrimaryAlarmsAndOperationalStatus}, got {verificationData.Measurements.PrimaryAlarmsAndOperationalStatus}"));
                    // Mask out AssignmentComplete to avoid flakiness in live validation after return
                    Dmc2000AssignmentAndOperatingMode expectedAssignmentModeMasked = measurementsData.AssignmentAndOperatingMode
                        & ~Dmc2000AssignmentAndOperatingMode.AssignmentComplete;

                    Dmc2000AssignmentAndOperatingMode actualAssignmentModeMasked = verificationData.Measurements.AssignmentAndOperatingMode
                        & ~Dmc2000AssignmentAndOperatingMode.AssignmentComplete;

                    if (actualAssignmentModeMasked != expectedAssignmentModeMasked)
                        errors.Add(new InvalidOperationException($"AssignmentAndOperatingMode: expected {expectedAssignmentModeMasked}, got {actualAssignmentModeMasked}"));
                    if (verificationData.Measurements.SecondaryAlarmsAndCalibrationStatus != measurementsData.SecondaryAlarmsAndCalibrationStatus)
                        errors.Add(new InvalidOperationException($"SecondaryAlarmsAndCalibrationStatus: expected {measurementsData.SecondaryAlarmsAndCalibrationStatus}, got {verificationData.Measurements.SecondaryAlarmsAndCalibrationStatus}"));
                    if (verificationData.Measurements.SystemFaultsAndTransmissionSettings != measurementsData.SystemFaultsAndTransmissionSettings)
                        errors.Add(new InvalidOperationException($"SystemFaultsAndTransmissionSettings: expected {measurementsData.SystemFaultsAndTransmissionSettings}, got {verificationData.Measurements.SystemFaultsAndTransmissionSettings}"));
                    if (verificationData.Measurements.DetectorConfiguration != measurementsData.DetectorConfiguration)
                        errors.Add(new InvalidOperationException($"DetectorConfiguration: expected {measurementsData.DetectorConfiguration}, got {verificationData.Measurements.DetectorConfiguration}"));
                    break;

                // Flags is written but not compared. TaskId is compared case-insensitively against
                // the written value passed through TruncateToLast6, and Identity is compared
                // case-insensitively after trimming both sides.
                case Dmc2000AssignmentData assignmentData:
                    if (verificationData.Assignment.HistoryControl != assignmentData.HistoryControl)
                        errors.Add(new InvalidOperationException($"HistoryControl: expected {assignmentData.HistoryControl}, got {verificationData.Assignment.HistoryControl}"));
                    if (!string.Equals(verificationData.Assignment.TaskId, assignmentData.TaskId.TruncateToLast6(), StringComparison.OrdinalIgnoreCase))
                        errors.Add(new InvalidOperationException("TaskId: expected " + assignmentData.TaskId + ", got " + verificationData.Assignment.TaskId));
                    if (!string.Equals(verificationData.Assignment.Identity?.Trim(), assignmentData.Identity?.Trim(), StringComparison.OrdinalIgnoreCase))
                        errors.Add(new InvalidOperationException("Identity: expected " + assignmentData.Identity + ", got " + verificationData.Assignment.Identity));
                    if (verificationData.Assignment.AssignmentDate != assignmentData.AssignmentDate)
                        errors.Add(new InvalidOperationException($"AssignmentDate: expected {assignmentData.AssignmentDate}, got {verificationData.Assignment.AssignmentDate}"));
                    // Formatting both values as text drops fractions of a second, so a written
                    // 10:15:30.700 and a read 10:15:30 compare equal. Each side is formatted in
                    // its own offset, so the same instant held with different offsets would not
                    // match.
                    if (verificationData.Assignment.IssueDateTime.ToString("yyyy-MM-dd HH:mm:ss") != assignmentData.IssueDateTime.ToString("yyyy-MM-dd HH:mm:ss"))
                        errors.Add(new InvalidOperationException($"IssueDateTime: expected {assignmentData.IssueDateTime:yyyy-MM-dd HH:mm:ss}, got {verificationData.Assignment.IssueDateTime:yyyy-MM-dd HH:mm:ss}"));
                    break;

                // TimeThreshold is not compared, matching WritePrimaryThresholds, which writes it
                // back as read.
                case Dmc2000ThresholdsData thresholds:
                    if (verificationData.Thresholds.PrimaryDoseThreshold != thresholds.PrimaryDoseThreshold)
                        errors.Add(new InvalidOperationException($"PrimaryDoseThreshold: expected {thresholds.PrimaryDoseThreshold}, got {verificationData.Thresholds.PrimaryDoseThreshold}"));
                    if (verificationData.Thresholds.PrimaryDoseWarning != thresholds.PrimaryDoseWarning)
                        errors.Add(new InvalidOperationException($"PrimaryDoseWarning: expected {thresholds.PrimaryDoseWarning}, got {verificationData.Thresholds.PrimaryDoseWarning}"));
                    if (verificationData.Thresholds.PrimaryRateThreshold != thresholds.PrimaryRateThreshold)
                        errors.Add(new InvalidOperationException($"PrimaryRateThreshold: expected {thresholds.PrimaryRateThreshold}, got {verificationData.Thresholds.PrimaryRateThreshold}"));
                    if (verificationData.Thresholds.PrimaryRateWarning != thresholds.PrimaryRateWarning)
                        errors.Add(new InvalidOperationException($"PrimaryRateWarning: expected {thresholds.PrimaryRateWarning}, got {verificationData.Thresholds.PrimaryRateWarning}"));
                    break;

                // Byte fields must match element by element through SequenceEqual and appear as
                // hyphenated hex in the error text. DisplayText compares the trimmed read text
                // with TruncateToLast6 of the written text, and WearerName compares both sides
                // trimmed, each case-insensitively.
                case Dmc2000UserAreaData userAreaData:
                    if (readUserArea.DisplayFlags != userAreaData.DisplayFlags)
                        errors.Add(new InvalidOperationException($"DisplayFlags: expected {userAreaData.DisplayFlags}, got {readUserArea.DisplayFlags}"));
                    if (!string.Equals(readUserArea.DisplayText?.Trim(), userAreaData.DisplayText.TruncateToLast6(), StringComparison.OrdinalIgnoreCase))
                        errors.Add(new InvalidOperationException("DisplayText: expected " + userAreaData.DisplayText + ", got " + readUserArea.DisplayText));
                    if (!readUserArea.UserDefinedData.SequenceEqual(userAreaData.UserDefinedData))
                        errors.Add(new InvalidOperationException("UserDefinedData: expected " + BitConverter.ToString(userAreaData.UserDefinedData) + ", got " + BitConverter.ToString(readUserArea.UserDefinedData)));
                    if (!string.Equals(readUserArea.WearerName?.Trim(), userAreaData.WearerName?.Trim(), StringComparison.OrdinalIgnoreCase))
                        errors.Add(new InvalidOperationException("WearerName: expected " + userAreaData.WearerName + ", got " + readUserArea.WearerName));
                    if (!readUserArea.Message1.SequenceEqual(userAreaData.Message1))
                        errors.Add(new InvalidOperationException("Message1: expected " + BitConverter.ToString(userAreaData.Message1) + ", got " + BitConverter.ToString(readUserArea.Message1)));
                    if (!readUserArea.Message2.SequenceEqual(userAreaData.Message2))
                        errors.Add(new InvalidOperationException("Message2: expected " + BitConverter.ToString(userAreaData.Message2) + ", got " + BitConverter.ToString(readUserArea.Message2)));
                    if (!readUserArea.Message3.SequenceEqual(userAreaData.Message3))
                        errors.Add(new InvalidOperationException("Message3: expected " + BitConverter.ToString(userAreaData.Message3) + ", got " + BitConverter.ToString(readUserArea.Message3)));
                    if (!readUserArea.Message4.SequenceEqual(userAreaData.Message4))
                        errors.Add(new InvalidOperationException("Message4: expected " + BitConverter.ToString(userAreaData.Message4) + ", got " + BitConverter.ToString(readUserArea.Message4)));
                    break;
                // Any other record type passes without checks.
                default:
                    break;
            }
        }

        if (errors.Count > 0)
        {
            foreach (var error in errors)
            {
                log.Error(error.Message);
            }
            throw new DosemeterException(DosemeterExceptionMessage.TestMeasurementsLoadFailed, new AggregateException(errors));
        }

        return true;
    }

    /// <summary>
    /// Each of the four thresholds must lie between 0 and 999000 inclusive, so 999000 passes and
    /// 999001 throws. The first value out of range throws ArgumentOutOfRangeException, named by the
    /// property's GetDisplayName through reflection and carrying a localized message with the
    /// bounds. A null Hp10DoseWarningThreshold passes, because lifted comparisons with null are
    /// false, and WritePrimaryThresholds then falls back to the alarm threshold.
    /// </summary>
    private void ValidateThresholds(DmcSettings settings)
    {
        string propName;

        if (settings.Hp10DoseAlarmThreshold < 0 || settings.Hp10DoseAlarmThreshold > 999000)
        {
            propName = typeof(DmcSettings).GetProperty(nameof(DmcSettings.Hp10DoseAlarmThreshold)).GetDisplayName();
            throw new ArgumentOutOfRangeException(propName, settings.Hp10DoseAlarmThreshold, string.Format(LocalizedText.Hp10DoseThresholdOutOfRange, 0u, 999000u));
        }

        if (settings.Hp10DoseWarningThreshold < 0 || settings.Hp10DoseWarningThreshold > 999000)
        {
            propName = typeof(DmcSettings).GetProperty(nameof(DmcSettings.Hp10DoseWarningThreshold)).GetDisplayName();
            throw new ArgumentOutOfRangeException(propName, settings.Hp10DoseWarningThreshold, string.Format(LocalizedText.Hp10DoseThresholdOutOfRange, 0u, 999000u));
        }

        if (settings.Hp10DoseRateAlarmThreshold < 0 || settings.Hp10DoseRateAlarmThreshold > 999000)
        {
            propName = typeof(DmcSettings).GetProperty(nameof(DmcSettings.Hp10DoseRateAlarmThreshold)).GetDisplayName();
            throw new ArgumentOutOfRangeException(propName, settings.Hp10DoseRateAlarmThreshold, string.Format(LocalizedText.Hp10DoseRateThresholdOutOfRange, 0u, 999000u));
        }

        if (settings.Hp10DoseRateWarningThreshold < 0 || settings.Hp10DoseRateWarningThreshold > 999000)
        {
            propName = typeof(DmcSettings).GetProperty(nameof(DmcSettings.Hp10DoseRateWarningThreshold)).GetDisplayName();
            throw new ArgumentOutOfRangeException(propName, settings.Hp10DoseRateWarningThreshold, string.Format(LocalizedText.Hp10DoseRateThresholdOutOfRange, 0u, 999000u));
        }
    }
}
