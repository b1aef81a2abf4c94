/*
 * Drives a DMC dosemeter through a DmcReader, using SendRequest helpers for configure, issue,
 * return, calibration dates, threshold transfer, status queries, current readings and dose history
 * paging. Most operations are fixed sequences of requests whose order matters. For example, Issue
 * validates status and powers the unit off if it is running. It then writes clock, thresholds,
 * wearer data and the assigned flag, and only then clears dose and powers on. Run mode and the
 * assigned bit are read from the device on each call and are not kept in fields. Protocol mode
 * comes from the serial number, and switching it ends with DeviceRemoved.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Sylenix.ElectronicDosemeter.Dmc.Abstractions;
using Sylenix.ElectronicDosemeter.Dmc.DmcRequests;
using Sylenix.ElectronicDosemeter.Dmc.Extensions;
using Sylenix.ElectronicDosemeter.Dmc.Helpers;
using Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;
using Sylenix.ElectronicDosemeter.Dmc.Responses;
using Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;
using Sylenix.ElectronicDosemeter.Dmc.Serialization;
using Sylenix.Logging;
using QualaNor.Providers;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Dmc;
using Microsoft.Extensions.Logging;
using QualaNor.SensorTypes.Units;

namespace Sylenix.ElectronicDosemeter.Dmc;

/// <summary>
/// Device-specific layer over DmcDeviceBase. Its overrides map the generic dosemeter operations
/// onto DMC function request ids.
/// </summary>
public class DmcDevice : DmcDeviceBase
{
    /// <summary>
    /// Fixed feature set that GetSupportedFeatures reports for every instance, whatever the model
    /// or protocol mode.
    /// </summary>
    public const DosemeterFeatures DMC_SUPPORTED_FEATURES =
        DosemeterFeatures.StartDisplayTest | DosemeterFeatures.ClockSet
      | DosemeterFeatures.WearerName       | DosemeterFeatures.WearerId
      | DosemeterFeatures.Clock            | DosemeterFeatures.TaskCode
      | DosemeterFeatures.PerCountChirps   | DosemeterFeatures.StatusCheck
      | DosemeterFeatures.ClearAllDose     | DosemeterFeatures.ClearAllFaults
      | DosemeterFeatures.CalibrationDueDate | DosemeterFeatures.LimitOverride
      | DosemeterFeatures.Hp10AlarmThreshold | DosemeterFeatures.Hp10DoseRateAlarm
      | DosemeterFeatures.Hp10DoseRateWarning | DosemeterFeatures.Hp10PeakRate
      | DosemeterFeatures.Hp10WeightedDose | DosemeterFeatures.DoseTimeSeconds;

    /// <summary>
    /// Sensor type that tags every batch of history records passed to onMeasurementReceived. It is
    /// the first entry of a freshly built DmcSensorType list, created once per process.
    /// </summary>
    private static readonly SensorType DMC_SENSOR_TYPE = new DmcSensorType().SensorTypes[0];

    /// <summary>
    /// Value that Return writes to all four thresholds when a dosemeter is handed back.
    /// </summary>
    private const int DEFAULT_THRESHOLD = 99900;
    /// <summary>
    /// Upper bound on one data history read. It also fits the byte-sized count argument of
    /// DmcReadDataHistoryRequestData.
    /// </summary>
    private const byte DOSE_PROFILE_BATCH_SIZE = 128; // number of bytes we request in one request
    /// <summary>
    /// Reader used directly only for the raw G3 protocol frame. The other requests go through the
    /// SendRequest extension methods on this device.
    /// </summary>
    internal readonly DmcReader dmcReader;

    /// <summary>
    /// The connection info goes to the base class. The reader must not be null.
    /// </summary>
    public DmcDevice(DmcReader dmcReader, DmcConnectionInfo connectionInfo)
        : base(connectionInfo)
    {
        // Fails at construction, so a missing reader is not found later in the middle of a
        // multi-step request sequence.
        ArgumentNullException.ThrowIfNull(dmcReader);
        this.dmcReader = dmcReader;
    }

    /// <summary>
    /// Recomputed from SerialNumber on every access, so it follows whatever serial the base class
    /// currently holds.
    /// </summary>
    public ProtocolType ProtocolType => DmcSerialNumberHelper.GetProtocolType(SerialNumber);

    /// <summary>
    /// Builds a logger on each access that prefixes every message with DisplayName, so log lines
    /// name the device.
    /// </summary>
    private ILogger log => LogHelper.GetLogger<DmcDevice>().WithFormat(DisplayName + " | {0}");

    /// <summary>
    /// Runs only the steps selected by the option flags, in a fixed order: clock, power/clear,
    /// chirp, thresholds, warnings for unsupported options, then a protocol switch last.
    /// </summary>
    public override async Task<EpdIssueReturnResponse> Configure(ConfigureOptions options, DateTimeOffset? clock,
        SensorSettings? settings, CancellationToken token)
    {
        // Only the SetBaseline and EnableDisableTelemetry branches add to this response. Every
        // other branch either sends a request or throws.
        var result = new EpdIssueReturnResponse();
        // Null settings are allowed and simply skip the threshold write. Non-null settings of
        // another type are rejected below.
        var epdSettings = settings as DmcSettings;
        if (settings is not null && epdSettings is null)
        {
            throw new ArgumentException($"The settings must be of type {nameof(DmcSettings)}.", nameof(settings));
        }

        // These mutual-exclusion checks all run before any request is sent, so conflicting flags
        // never leave the device half-configured.
        if (options.HasFlag(ConfigureOptions.PowerOn) && options.HasFlag(ConfigureOptions.PowerOff))
        {
            throw new ArgumentException("Cannot configure power on and power off at the same time.", nameof(options));
        }

        if (options.HasFlag(ConfigureOptions.ChirpOn) && options.HasFlag(ConfigureOptions.ChirpOff))
        {
            throw new ArgumentException("Cannot configure chirp on and off at the same time.", nameof(options));
        }
        
        if (options.HasFlag(ConfigureOptions.AlternativeProtocolOn) && options.HasFlag(ConfigureOptions.AlternativeProtocolOff))
        {
            throw new ArgumentException("Cannot configure alternative protocol mode on and off at the same time.", nameof(options));
        }
        
        // 0xAC12 - 44050 - write clock (CLOCK)
        if (options.HasFlag(ConfigureOptions.SetClock))
        {
            // SetClock needs a non-null clock, because Nullable.Value throws when clock has no
            // value.
            await this.SendRequest(DmcFunctionRequestId.SetClock, new DmcSetClockRequestData { Clock = clock.Value }, token)
                .ConfigureAwait(false);
        }

        // 0xA001 - 40961 - Clear Dose (RUN)
        // or
        // 0xA002 - 40962 - Clear All Dose and All Faults
        if (options.HasFlag(ConfigureOptions.PowerOn) || options.HasFlag(ConfigureOptions.PowerOff))
        {
            // PowerOn takes priority inside this branch. PowerOff alone only clears dose and
            // powers off.
            if (options.HasFlag(ConfigureOptions.PowerOn))
            {
                // clear faults and power on
                if (options.HasFlag(ConfigureOptions.ClearAllDose) || options.HasFlag(ConfigureOptions.ClearAllFaults))
                {
                    // Either clear flag upgrades the power-on request to the variant that also
                    // clears all dose and faults.
                    await this.SendRequest(DmcFunctionRequestId.ClearAllDoseAllFaultsPowerOn, token).ConfigureAwait(false);
                }
                else
                {
                    await this.SendRequest(DmcFunctionRequestId.ClearDosePowerOn, token).ConfigureAwait(false);
                }
            }
            // just power off
            else
            {
                // This path also clears dose. Powering off cannot be done without it here.
                await this.SendRequest(DmcFunctionRequestId.ClearDosePowerOff, token).ConfigureAwait(false);
            }
        }
        else if (options.HasFlag(ConfigureOptions.ClearAllDose) || options.HasFlag(ConfigureOptions.ClearAllFaults))
        {
            // Either clear flag without a power flag ends up here. A requested SetClock has
            // already been sent by this point.
            throw new NotImplementedException(
                $"{nameof(ConfigureOptions.ClearAllDose)} and {nameof(ConfigureOptions.ClearAllFaults)} are not supported when not powering on the DMC3000.");
        }

        // 0x5C27 - 23591 - write chirp config (CHRQ)
        if (options.HasFlag(ConfigureOptions.ChirpOn) || options.HasFlag(ConfigureOptions.ChirpOff))
        {
            // ChirpOn maps to per-count chirps. ChirpOff writes the Disabled mode. Both use the
            // same request id with different data.
            if (options.HasFlag(ConfigureOptions.ChirpOn))
            {
                // chirp on
                await this.SendRequest(DmcFunctionRequestId.WriteChirpConfig,
                        new DmcWriteChirpConfigData { ChirpMode = ChirpMode.PerCount }, token)
                    .ConfigureAwait(false);
            }
            else
            {
                // chirp off
                await this.SendRequest(DmcFunctionRequestId.WriteChirpConfig,
                        new DmcWriteChirpConfigData { ChirpMode = ChirpMode.Disabled }, token)
                    .ConfigureAwait(false);
            }
        }

        // 0x5C15 - 23573 - write thresholds (THLD)
        if (options.HasFlag(ConfigureOptions.SetLimits) && epdSettings != null)
        {
            // Runs only when SetLimits is set and DmcSettings were supplied. The settings doubles
            // are narrowed to float for the request.
            await this.SendRequest(DmcFunctionRequestId.WriteThresholds, new DmcWriteThresholdsRequestData
            {
                DoseAlarm = (float)epdSettings.Hp10DoseAlarmThreshold,
                DoseWarning = (float)epdSettings.Hp10DoseAlarmThreshold,
                DoseRateAlarm = (float)epdSettings.Hp10DoseRateAlarmThreshold,
                DoseRateWarning = (float)epdSettings.Hp10DoseRateWarningThreshold
            }, token).ConfigureAwait(false);
        }

        // SetBaseline and EnableDisableTelemetry do not fail the call. Each is logged and returned
        // as a warning so the caller can report it.
        if (options.HasFlag(ConfigureOptions.SetBaseline))
        {
            log.Warn(m => m("Unable to SetBaseline on {0}. This may not be supported on this particular device.", SerialNumber));
            result.AddWarning(new DosemeterException(DosemeterExceptionMessage.EpdNotSupported,
                "Unable to SetBaseline on {0}. This may not be supported on this particular device.", SerialNumber));
        }

        if (options.HasFlag(ConfigureOptions.EnableDisableTelemetry))
        {
            log.Warn(m => m("Unable to enable/disable telemetry on {0}. This may not be supported on this particular device.",
                SerialNumber));
            result.AddWarning(new DosemeterException(DosemeterExceptionMessage.EpdNotSupported,
                "Unable to enable/disable telemetry on {0}. This may not be supported on this particular device.",
                SerialNumber));
        }

        // The protocol switch is the last device operation in this method, after every other
        // request, because it finishes with DeviceRemoved.
        if (options.HasFlag(ConfigureOptions.AlternativeProtocolOn) ||
            options.HasFlag(ConfigureOptions.AlternativeProtocolOff))
        {
            // AlternativeProtocolOn selects G2 and AlternativeProtocolOff selects G3. The earlier
            // check guarantees that only one of them is set.
            await ChangeProtocolType(options.HasFlag(ConfigureOptions.AlternativeProtocolOn) ? ProtocolType.G2 : ProtocolType.G3, token)
                .ConfigureAwait(false);
        }

        return result;
    }

    /// <summary>
    /// zoneId and doseRateUnit are not read here. Issuing uses only the wearer data and the
    /// DmcSettings thresholds and interval.
    /// </summary>
    public override async Task<EpdIssueReturnResponse> Issue(string wearerId, string wearerName, string activityCode,
        SensorSettings settings, CancellationToken token, byte? zoneId = null, Unit<DoseRate>? doseRateUnit = null)
    {
        // Unlike Configure, Issue needs settings. A null value also fails this pattern match and
        // throws.
        if (settings is not DmcSettings epdSettings)
        {
            throw new ArgumentException($"The settings must be of type {nameof(DmcSettings)}.", nameof(settings));
        }

        var result = new EpdIssueReturnResponse();

        //
        // VALIDATE STATUS
        //
        var status = await this.ReadStatus(token).ConfigureAwait(false);
        // The config is read before any write, so ValidateStatus and the histogram comparison see
        // the device as it was found.
        var config = await this.SendRequest<DmcConfigResponseData>(new DmcReadConfigRequestData(), token)
            .ConfigureAwait(false);

        // Throws on a fault status before anything is written. An already-assigned device only
        // produces a warning, and issuing continues over it.
        ValidateStatus(status, config);
        // A running device is powered off first, so the writes below happen while it is not in run
        // mode.
        if (status.DeviceStatus.HasFlag(DmcResponse.DeviceStatus.RunMode))
        {
            log.Debug(m => m("DMC is in run mode, turning off before issue."));
            await this.SendRequest(DmcFunctionRequestId.ClearDosePowerOff, token).ConfigureAwait(false);
        }

        //
        // CLOCK
        //
        var dateTimeOffsetNow = DateTime.UtcNow;
        // The device clock is set from UTC now, not from a caller-supplied time.
        await this
            .SendRequest(DmcFunctionRequestId.SetClock, new DmcSetClockRequestData { Clock = dateTimeOffsetNow }, token)
            .ConfigureAwait(false);

        //
        // THRESHOLDS
        //
        await this.SendRequest(DmcFunctionRequestId.WriteThresholds, new DmcWriteThresholdsRequestData
        {
            DoseAlarm = (float)epdSettings.Hp10DoseAlarmThreshold,
            DoseWarning = (float)epdSettings.Hp10DoseAlarmThreshold,
            DoseRateAlarm = (float)epdSettings.Hp10DoseRateAlarmThreshold,
            DoseRateWarning = (float)epdSettings.Hp10DoseRateWarningThreshold
        }, token).ConfigureAwait(false);

        //
        // WEARER ID
        //
        await this.SendRequest(DmcFunctionRequestId.WriteWearerId, new DmcWriteWearerIdRequestData { WearerId = wearerId }, token).ConfigureAwait(false);

        //
        // WEARER NAME
        //
        await this.SendRequest(DmcFunctionRequestId.WriteWearerName, new DmcWriteWearerNameRequestData { WearerName = wearerName }, token).ConfigureAwait(false);

        //
        // CONFIG - issue
        //
        await this.SendRequest(DmcFunctionRequestId.WriteConfig, new DmcWriteConfigRequestData
        {
            ConfigMask = DmcWriteConfigRequestData.DmcConfig.IsAssigned,
            ConfigValue = DmcWriteConfigRequestData.DmcConfig.IsAssigned
        }, token).ConfigureAwait(false);

        //
        // READ MEASUREMENTS INTERVAL
        //
        if (epdSettings.DoseProfileInterval != null
            && config.HistogramPeriod != (HistogramPeriod?)epdSettings.DoseProfileInterval.Value)
        {
            // The histogram period is written only when the settings give an interval and it
            // differs from the value just read. Example: device at 1 and settings at 1 means no
            // write. Device at 1 and settings at 5 means one write.
            await this.SendRequest(DmcFunctionRequestId.WriteHistogramConfig, new DmcWriteHistogramConfigData
            {
                HistogramPeriod = (HistogramPeriod)epdSettings.DoseProfileInterval.Value
            }, token).ConfigureAwait(false);
        }

        //
        // POWER ON & CLEAR DOSE & FAULTS
        //
        await this.SendRequest(DmcFunctionRequestId.ClearAllDoseAllFaultsPowerOn, token).ConfigureAwait(false);

        // Returned without warnings. Failures on this path surface as exceptions.
        return result;
    }

    /// <summary>
    /// Undoes an issue in order: default thresholds, blank wearer id and name, the assigned bit
    /// cleared, then dose cleared and power off.
    /// </summary>
    public override async Task<EpdIssueReturnResponse> Return(CancellationToken token)
    {
        var result = new EpdIssueReturnResponse();

        // All four thresholds get DEFAULT_THRESHOLD, replacing the wearer-specific limits written
        // by Issue.
        await this.SendRequest(DmcFunctionRequestId.WriteThresholds, new DmcWriteThresholdsRequestData
        {
            DoseAlarm = DEFAULT_THRESHOLD,
            DoseWarning = DEFAULT_THRESHOLD,
            DoseRateAlarm = DEFAULT_THRESHOLD,
            DoseRateWarning = DEFAULT_THRESHOLD
        }, token).ConfigureAwait(false);

        // Default-constructed request data is sent for the wearer id and name, so both are written
        // with whatever those defaults hold.
        await this.SendRequest(DmcFunctionRequestId.WriteWearerId,
                new DmcWriteWearerIdRequestData(), token)
            .ConfigureAwait(false);

        await this.SendRequest(DmcFunctionRequestId.WriteWearerName,
                new DmcWriteWearerNameRequestData(), token)
            .ConfigureAwait(false);

        // The mask selects only IsAssigned and the value is None, so only that bit is written as
        // cleared. Other config bits, such as the backlight, are not in the mask.
        await this.SendRequest(DmcFunctionRequestId.WriteConfig, new DmcWriteConfigRequestData
        {
            ConfigMask = DmcWriteConfigRequestData.DmcConfig.IsAssigned,
            ConfigValue = DmcWriteConfigRequestData.DmcConfig.None
        }, token).ConfigureAwait(false);

        // Powering off is the final step, so the device is stopped only after it has been
        // unassigned.
        await this.SendRequest(DmcFunctionRequestId.ClearDosePowerOff, token).ConfigureAwait(false);

        return result;
    }

    /// <summary>
    /// accessLevel and password are not used by this device. Only the two calibration dates are
    /// written.
    /// </summary>
    public override async Task<EpdIssueReturnResponse> SetCalibrationDueDate(DateTime calibrationDueDate,
        CancellationToken token, byte? accessLevel = null, string? password = null)
    {
        var result = new EpdIssueReturnResponse();

        // The calendar date of the due date is taken as passed, with no time zone conversion.
        var dateOnlyDueDate = DateOnly.FromDateTime(calibrationDueDate);
        // Example: a due date on day 15 of a month gives a last calibration date of day 16 of the
        // same month a year earlier. A due date of 29 February steps back to 28 February, then
        // forward to 1 March.
        DateOnly lastCalibrationDate = dateOnlyDueDate.AddYears(-1)
            // this gets the date projected to be exactly one year minus one day ago. 
            .AddDays(1);

        // Both dates go out in one request, so the device never holds a due date without its
        // matching last calibration date.
        await this.SendRequest(DmcFunctionRequestId.WriteCalibrationDates, new DmcWriteCalDatesRequestData
        {
            LastCalibrationDate = lastCalibrationDate,
            CalibrationDueDate = dateOnlyDueDate
        }, token).ConfigureAwait(false);

        return result;
    }

    /// <summary>
    /// Validates the settings type in every case, but touches the device only when setThresholds is
    /// true.
    /// </summary>
    public override async Task Transfer(SensorSettings settings, CancellationToken token, bool setThresholds = false)
    {
        if (settings is not DmcSettings dmcSettings)
        {
            throw new ArgumentException($"The settings must be of type {nameof(DmcSettings)}.", nameof(settings));
        }

        //
        // CONDITIONALLY SET THRESHOLDS (default: NO)
        //
        if (setThresholds)
        {
            // Same threshold mapping as Configure and Issue, so all three paths write identical
            // values for the same settings.
            await this.SendRequest(DmcFunctionRequestId.WriteThresholds, new DmcWriteThresholdsRequestData
            {
                DoseAlarm = (float)dmcSettings.Hp10DoseAlarmThreshold,
                DoseWarning = (float)dmcSettings.Hp10DoseAlarmThreshold,
                DoseRateAlarm = (float)dmcSettings.Hp10DoseRateAlarmThreshold,
                DoseRateWarning = (float)dmcSettings.Hp10DoseRateWarningThreshold
            }, token).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Makes no device call. It returns the DMC_SUPPORTED_FEATURES constant.
    /// </summary>
    public override GetSupportedFeaturesResponse GetSupportedFeatures()
    {
        var response = new GetSupportedFeaturesResponse
        {
            SupportedFeatures = DMC_SUPPORTED_FEATURES
        };

        return response;
    }

    /// <summary>
    /// Builds a set of status flags. In G2 mode it makes no device requests. In G3 mode it makes
    /// three reads.
    /// </summary>
    public override async Task<GetConfigurationStatusResponse> GetConfigurationStatus(CancellationToken cancellationToken)
    {
        var response = new GetConfigurationStatusResponse();

        // G2 is judged from the serial number alone. Here only AlternativeProtocolEnabled is
        // reported, and no request is sent.
        if (ProtocolType == ProtocolType.G2)
        {
            response.Status |= ConfigurationStatus.AlternativeProtocolEnabled;
        }
        else
        {
            // Status, config and chirp config are read one after another. Each sets at most one
            // flag below, and the flags combine with bitwise OR.
            var dmcStatus = await this.ReadStatus(cancellationToken).ConfigureAwait(false);
            var config = await this.SendRequest<DmcConfigResponseData>(new DmcReadConfigRequestData(), cancellationToken).ConfigureAwait(false);
            var chirpConfig = await this.SendRequest<DmcChirpConfigResponse>(cancellationToken).ConfigureAwait(false);
            // The IsAssigned config bit maps to Assigned. StartDisplayTest and Issue rely on
            // NeedsPowerOff meaning the device is in run mode.
            if (config.DmcConfig.HasFlag(DmcWriteConfigRequestData.DmcConfig.IsAssigned))
            {
                response.Status |= ConfigurationStatus.Assigned;
            }

            if (dmcStatus.DeviceStatus.HasFlag(DmcResponse.DeviceStatus.RunMode))
            {
                response.Status |= ConfigurationStatus.NeedsPowerOff;
            }

            if (chirpConfig.ChirpMode != ChirpMode.Disabled)
            {
                response.Status |= ConfigurationStatus.ChirpEnabled;
            }
        }

        return response;
    }

    /// <summary>
    /// Pages through the device history between startTime and endTime. It delivers decoded records
    /// per page through onMeasurementReceived and reports progress through onProgressPercent.
    /// </summary>
    public override async Task ReadDoseProfile(DateTime startTime, DateTime endTime, DateTime readTime,
        TimeSpan timeOffset, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived,
        Func<double, Task> onProgressPercent, CancellationToken cancellationToken)
    {
        var dmcClockResponse = await this
            .SendRequest<DmcClockResponse>(cancellationToken)
            .ConfigureAwait(false);
        // The incoming timeOffset is replaced by the gap between readTime and the device clock, as
        // read at the start of this method.
        var timeOffsetMinutes = readTime - dmcClockResponse.Clock;
        // Rounded to whole minutes. Example: a gap of 2 minutes 40 seconds is 2.67 minutes, which
        // gives an offset of 3 minutes.
        var roundedMinutes = Math.Round(timeOffsetMinutes.TotalMinutes);
        timeOffset = TimeSpan.FromMinutes(roundedMinutes);

        // The history is fetched as a list of linked pages. Each has a start address, an end
        // address and a clock, filtered by the requested window and the computed offset.
        var dataHistoryInfoList = await this.GetDataHistoryInfo(startTime, endTime, timeOffset, cancellationToken).ConfigureAwait(false);

        // Each page size is its end minus its start address. An empty list gives zero, the loop
        // below never runs, and progress jumps straight to 100.
        var totalBytes = dataHistoryInfoList.Sum(h => h.EndAddress - h.StartAddress);
        var bytesRead = 0;
        var index = 0;
        foreach (var linkListHeader in dataHistoryInfoList)
        {
            // 1-based page number used only in log messages. After the loop, index holds the
            // number of pages visited.
            var pageNumber = ++index;
            ushort offset = linkListHeader.StartAddress;
            ushort endAddress = linkListHeader.EndAddress;
            // Page size in bytes, with the end address exclusive. It is used for the log line's
            // chunk count, rounded up by Math.Ceiling.
            int pageSize = endAddress - offset;

            log.Debug(m => m(
                "Reading data history page #{0} from {1:X4} to {2:X4} ({3} bytes in {4} chunks) with clock {5}",
                pageNumber, offset, endAddress, pageSize, Math.Ceiling(pageSize / (double)DOSE_PROFILE_BATCH_SIZE), linkListHeader.Clock));

            // Chunks of one page are joined here, so the processor decodes the whole page at once.
            var dataHistoryPageBytes = new List<byte>();

            // The loop walks a page in chunks of at most 128 bytes. Example: a page from 0x0100 to
            // 0x0250 is 336 bytes, read as 128, 128 and 80. The chunkOffset is an int so that it
            // cannot wrap past 0xFFFF when the end address is near the top of the range.
            for (int chunkOffset = offset; chunkOffset < endAddress; chunkOffset += DOSE_PROFILE_BATCH_SIZE)
            {
                // At most 128, so the cast to byte cannot overflow. The last chunk of a page holds
                // whatever remains before endAddress.
                var chunkSize = (byte)Math.Min(DOSE_PROFILE_BATCH_SIZE, endAddress - chunkOffset);

                log.Debug(m => m("Reading data history page #{0} offset {1:X4}, count {2})", pageNumber, chunkOffset, chunkSize));

                // chunkOffset stays below endAddress, which is a ushort, so the cast back to
                // ushort keeps its value.
                var dataHistoryItemResponse = await this
                    .SendRequest<DmcDataHistoryItemResponse>(
                        new DmcReadDataHistoryRequestData((ushort)chunkOffset, chunkSize),
                        cancellationToken).ConfigureAwait(false);

                // A chunk shorter than the 4-byte header stops the read, so a page is never
                // decoded with a gap in it.
                if (dataHistoryItemResponse is null || dataHistoryItemResponse.Data.Length < 4)
                {
                    log.Warn(m => m("Invalid response for page #{0} at data length: {1}",
                        pageNumber, dataHistoryItemResponse?.Data.Length));
                    throw new DosemeterException(DosemeterExceptionMessage.GenericError);
                }

                // Only the bytes after the 4-byte header are kept and counted toward progress.
                var data = dataHistoryItemResponse.Data[4..]; //trim the header
                dataHistoryPageBytes.AddRange(data);
                bytesRead += data.Length;

                if (onProgressPercent is not null)
                {
                    // Progress is floored and capped at 99 while reading. Example: 336 of 1000
                    // bytes gives 33. Only the final call after every page reports 100.
                    var percent = Math.Min(99, Math.Floor((double)bytesRead / totalBytes * 100));
                    await onProgressPercent(percent).ConfigureAwait(false);
                }
            }

            log.Debug(m => m("Processing data history page #{0} with {1} bytes of data. Start date: {2}",
                pageNumber, dataHistoryPageBytes.Count, linkListHeader.Clock));

            // Each page is decoded on its own with its own start clock. The same time window and
            // device offset are used for every page.
            var dataHistoryProcessor =
                new DmcDataHistoryProcessor(dataHistoryPageBytes.ToArray(), linkListHeader.Clock,
                    new DateTimeOffset(startTime), new DateTimeOffset(endTime), timeOffset);

            var records = dataHistoryProcessor.DataHistory;

            // Pages that decode to no records are logged and skipped. They do not stop the
            // remaining pages or the final progress report.
            if (records != null && records.Length > 0)
            {
                log.Debug(m => m("Successfully processed data history page #{0}. Records found: {1}. Start date: {2})",
                    pageNumber, records.Length, linkListHeader.Clock));
                var args = new MeasurementReceivedEventArgs(SerialNumber, DMC_SENSOR_TYPE, records);
                await onMeasurementReceived(args).ConfigureAwait(false);
            }
            else
            {
                log.Warn(m => m("Failed to process data history page #{0}. Start date: {1}", pageNumber, linkListHeader.Clock));
            }
        }

        log.Info(m => m("Finished reading dose profile with {0} history pages processed.", index));

        // Sent after all pages are done, even when no records were found.
        if (onProgressPercent is not null)
        {
            await onProgressPercent(100).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Takes a snapshot from five reads in sequence: dose, wearer info, status, config and
    /// thresholds.
    /// </summary>
    public override async Task<SensorResult> Read(CancellationToken token)
    {
        var dmcDoseResponse = await this.SendRequest<DmcDoseReponse>(token).ConfigureAwait(false);
        var wearerInfoResponse = await this.SendRequest<DmcWearerInfoResponse>(token).ConfigureAwait(false);
        var status = await this.ReadStatus(token).ConfigureAwait(false);
        var config = await this.SendRequest<DmcConfigResponseData>(new DmcReadConfigRequestData(), token)
            .ConfigureAwait(false);
        var thresholds = await this.SendRequest<DmcThresholdsResponse>(token).ConfigureAwait(false);

        // Dose, thresholds, peak rate and dose time are floored to whole numbers. The three status
        // values are cast across to the QualaNor enums by numeric value.
        var result = new DmcResult
        {
            SerialNo = SerialNumber,
            Timestamp = DateTime.UtcNow,
            Hp10Dose = Math.Floor(dmcDoseResponse.Dose),
            WearerName = wearerInfoResponse.WearerName,
            WearerId = wearerInfoResponse.WearerId,
            TaskId = wearerInfoResponse.TaskCode,
            IsIssued = config.DmcConfig.HasFlag(DmcWriteConfigRequestData.DmcConfig.IsAssigned),
            Hp10DoseAlarmThreshold = Math.Floor(thresholds.DoseAlarm),
            Hp10DoseRateAlarmThreshold = Math.Floor(thresholds.DoseRateAlarm),
            Hp10DoseRateWarningThreshold = Math.Floor(thresholds.DoseRateWarning),
            AlarmStatus = (QualaNor.SensorTypes.Dmc.AlarmStatus)status.AlarmStatus,
            ErrorStatus = (QualaNor.SensorTypes.Dmc.ErrorStatus)status.FaultStatus,
            DoseTimeSeconds = (int)Math.Floor(dmcDoseResponse.DoseSeconds),
            Model = DmcModel,
            Hp10PeakRate = Math.Floor(dmcDoseResponse.MaxDoseRate),
            DeviceStatus = (QualaNor.SensorTypes.Dmc.DmcDeviceStatus)status.DeviceStatus
        };

        return result;
    }

    /// <summary>
    /// Runs the display test by power cycling the device. It keeps the backlight on for the test
    /// and restores the earlier backlight and run state afterward.
    /// </summary>
    public override async Task StartDisplayTest(CancellationToken cancellationToken, int? duration = null)
    {
        // The configuration status is taken before any change, so NeedsPowerOff below reflects
        // whether the device was already running.
        var config = await GetConfigurationStatus(cancellationToken).ConfigureAwait(false);
        var deviceConfig = await this.SendRequest<DmcConfigResponseData>(new DmcReadConfigRequestData(), cancellationToken).ConfigureAwait(false);
        // The backlight is forced on only if it was off, and the same flag decides below whether
        // it is switched back off.
        bool isbacklightEnabled = deviceConfig.DmcConfig.HasFlag(DmcWriteConfigRequestData.DmcConfig.EnableBacklight);
        if (!isbacklightEnabled)
        {
            await this.SendRequest(DmcFunctionRequestId.WriteConfig, new DmcWriteConfigRequestData
            {
                ConfigMask = DmcWriteConfigRequestData.DmcConfig.EnableBacklight,
                ConfigValue = DmcWriteConfigRequestData.DmcConfig.EnableBacklight
            }, cancellationToken).ConfigureAwait(false);
        }

        // A running device is powered off and given 2 seconds before the power-on request.
        if (config.Status.HasFlag(ConfigurationStatus.NeedsPowerOff))
        {
            await this.SendRequest(DmcFunctionRequestId.ClearDosePowerOff, cancellationToken).ConfigureAwait(false);
            // The delay does not observe the cancellation token, so it always runs the full 2
            // seconds.
            await Task.Delay(TimeSpan.FromSeconds(2)).ConfigureAwait(false);
        }

        // Powering on is the step that starts the display test.
        await this.SendRequest(DmcFunctionRequestId.ClearDosePowerOn, cancellationToken).ConfigureAwait(false);

        // Writes only the backlight bit, with value None, so any other config bits stay as they
        // are.
        if (!isbacklightEnabled)
        {
            await this.SendRequest(DmcFunctionRequestId.WriteConfig, new DmcWriteConfigRequestData
            {
                ConfigMask = DmcWriteConfigRequestData.DmcConfig.EnableBacklight,
                ConfigValue = DmcWriteConfigRequestData.DmcConfig.None
            }, cancellationToken).ConfigureAwait(false);
        }

        //This is really to set back to "PowerOff" Mode.
        if (!config.Status.HasFlag(ConfigurationStatus.NeedsPowerOff)) 
        {
            // A device that was running when the test started is left powered on.
            await this.SendRequest(DmcFunctionRequestId.ClearDosePowerOff, cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Always throws. This device offers no access-level switching.
    /// </summary>
    public override Task SetAccessLevel(byte levelId, string password, CancellationToken token)
    {
        throw new NotImplementedException("SetAccessLevel is not supported on DMC3000.");
    }

    /// <summary>
    /// Switches between G2 and G3 framing. Each path ends with DeviceRemoved after the switch
    /// request has been sent.
    /// </summary>
    private async Task ChangeProtocolType(ProtocolType protocolType, CancellationToken token)
    {
        // Rejects the DMC1000 before any request is built.
        if (DmcModel == DmcModel.DMC1000)
        {
            throw new InvalidOperationException("Only DMC3000 devices are supported.");
        }

        if (protocolType == ProtocolType.G2)
        {
            // Built by hand rather than through SendRequest with a function id, so the command,
            // the function prefix and the serial-number payload can all be set.
            var request = new DmcRequest
            {
                PayloadType = DmcPayloadType.Command,
                SerialNumber = SerialNumber,
                Command = DmcCommand.FunctionRequest,
                Function = new DmcFunctionRequest(DmcFunctionRequestId.SetCompatibilityMode)
                {
                    FunctionIdPrefix = 0xC0,
                    DmcFunctionRequestData = new SetCompatibilityModeRequestData
                    {
                        SerialNumber = SerialNumber
                    }
                }
            };
            
            // Sent with the default request timeout. DeviceRemoved follows only if the call
            // returns without throwing.
            await this.SendRequest(DmcReaderExtensions.DEFAULT_REQUEST_TIMEOUT, request, token).ConfigureAwait(false);
            // Called after the mode switch in both the G2 and G3 paths.
            DeviceRemoved();
        }
        else if (protocolType == ProtocolType.G3)
        {
            // The G3 switch goes through the reader as a raw serialized frame instead of a
            // DmcRequest.
            var requestBytes = FrameSerializer.CreateChangeProtocolG3Frame(SerialNumber);
            // The raw G3 frame is sent with retries, and a null response is treated as a failure.
            var response = await dmcReader.SendCommand(requestBytes,
                DmcReaderExtensions.DEFAULT_REQUEST_TIMEOUT, token, withRetries: true).ConfigureAwait(false);
            // A null reply logs the frame and throws, so DeviceRemoved is not called when the
            // switch fails.
            if (response == null)
            {
                log.Error(m => m("Error sending CreateChangeProtocolG3Frame command: {0}", requestBytes));
                throw new DosemeterException(DosemeterExceptionMessage.GenericError);
            }
            
            DeviceRemoved();
        }
        else
        {
            // Any protocol type other than G2 or G3 is rejected.
            throw new InvalidOperationException($"Protocol type {protocolType} is not supported on device {SerialNumber}");
        }
    }
    
    /// <summary>
    /// Requires a DMC3000 in G3 mode. Both failures throw EpdProtocolModeMismatch and carry the
    /// logged text in LogMessage.
    /// </summary>
    internal void ValidateDmcTypeAndProtocol()
    {
        // The model is checked first, so a non-DMC3000 reports the model error even if it is also
        // in G2 mode.
        if (DmcModel != DmcModel.DMC3000)
        {
            var modelString = $"Only DMC3000 devices are supported at this time on device {DmcModel.ToDisplayString()}/{SerialNumber}";
            log.Error(modelString);
            
            var e = new DosemeterException(DosemeterExceptionMessage.EpdProtocolModeMismatch)
            {
                LogMessage = modelString
            };
            
            throw e;
        }
        
        // G2 mode is judged from the serial number. The message points callers to Configure with
        // AlternativeProtocolOff.
        if (ProtocolType == ProtocolType.G2)
        {
            var message = $"The DMC3000 is in G2 protocol mode, this is not currently supported on device {SerialNumber}. Use 'Configure' to disable alternative protocol mode before calling any methods.";
            log.Error(message);
            
            var e = new DosemeterException(DosemeterExceptionMessage.EpdProtocolModeMismatch)
            {
                LogMessage = message
            };
            
            throw e;
        }
    }

    /// <summary>
    /// Gate used by Issue. A fault status throws with the fault's own message code.
    /// </summary>
    private void ValidateStatus(DmcStatusResponse status, DmcConfigResponseData config)
    {
        // The fault message is logged with its description before the exception leaves, so the log
        // records why the issue stopped.
        if (status.IsFaulty())
        {
            var messageCode = status.FaultMessage();
            var dosemeterException = new DosemeterException(messageCode);
            log.Error(m => m("{0} has a fault status that prevents issue: {1}", this, messageCode.GetDescription()));
            throw dosemeterException;
        }

        // An already-assigned device is only warned about. Issue goes on and its final power-on
        // clears the recorded dose.
        if (config.DmcConfig.HasFlag(DmcWriteConfigRequestData.DmcConfig.IsAssigned))
        {
            log.Warn(m => m("{0} is already issued. Recorded dose data will be cleared from {0}.", this));
        }
    }
}
