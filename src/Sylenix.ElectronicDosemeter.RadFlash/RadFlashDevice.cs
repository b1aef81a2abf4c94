/*
 * Drives one RadFlash dosemeter over a Bluetooth session: issuing it to a wearer, returning it,
 * configuring it, reading its current status and settings, and downloading its stored dose
 * profile. Every outgoing frame goes through SerializeMessage, which replaces the first serialized
 * byte with a CRC-8 over the remaining bytes, and incoming settings and status frames are checked
 * the same way before their fields are used. Settings are written one message at a time to the
 * instrument settings characteristic. Reads either read a characteristic once or subscribe and
 * collect notifications until the callback returns true. The Bluetooth operations link the
 * caller's token to a private cancellation source that Dispose cancels. Read and ReadDoseProfile
 * connect and pair first when IsConnected is false, whereas Issue, Return and Configure only pair.
 */
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BinarySerialization;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.IO.Bluetooth;
using Sylenix.IO.Bluetooth.Interfaces;
using Sylenix.IO.Bluetooth.Resources;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data.HashFunction.CRC;
using System.Linq;
using System.Reflection;
using Sylenix.ElectronicDosemeter.RadFlash.Extensions;
using Sylenix.ElectronicDosemeter.RadFlash.Internal;
using Sylenix.Logging;
using Sylenix.Reflection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using QualaNor.Providers;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.RadFlash;
using QualaNor.SensorTypes.Units;
using ServiceUuids = Sylenix.ElectronicDosemeter.RadFlash.Internal.ServiceUuids;

namespace Sylenix.ElectronicDosemeter.RadFlash;

public partial class RadFlashDevice : IBluetoothDosemeter
{
    /// <summary>
    /// Cancelled and disposed by Dispose. Each Bluetooth operation builds a linked token from the
    /// caller's token and this one, so disposing the device signals cancellation to every call
    /// still in progress.
    /// </summary>
    private readonly CancellationTokenSource cts = new();

    /// <summary>
    /// Each frame starts with one CRC byte. That many bytes are skipped before hashing a received
    /// frame, and SerializeMessage drops that many bytes from the serializer output before
    /// prepending the computed CRC.
    /// </summary>
    private const int CRC_BYTE_LENGTH = 0x1;

    public const ushort SILABS_MANUFACTURER_ID = 0x2ff;

    /// <summary>
    /// The RadFlash product ID from the Bluetooth manufacturer information.
    /// </summary>
    public const byte RADFLASH_PRODUCT_ID = 0x50;
    /// <summary>
    /// CRC-8 with the Maxim configuration. It signs every outgoing frame and verifies incoming
    /// settings and status frames; its hash is a single byte, compared with the frame's CRC8 field.
    /// </summary>
    private readonly ICRC crc;

    private readonly IBluetoothSession bluetoothSession;
    /// <summary>
    /// Maps the message classes to and from their byte layout. The same instance is shared by every
    /// serialize and deserialize call in this class.
    /// </summary>
    private readonly BinarySerializer binarySerializer;
    /// <summary>
    /// Makes Dispose idempotent: its body runs only on the first call.
    /// </summary>
    private readonly ActionMutex disposeMutex = new();

    /// <summary>
    /// Attached to the connection info and to every dose-profile measurement. It is the first entry
    /// of a freshly constructed RadFlashSensorType.
    /// </summary>
    private static readonly SensorType RADFLASH_SENSOR_TYPE = new RadFlashSensorType().SensorTypes[0];

    /// <summary>
    /// When READ-ALL <see cref="RadFlashSettings.DoseProfileIntervalSeconds"/> will be an issue parameter we can't change the fast history step.
    /// When READ-ALL <see cref="RadFlashSettings.DoseProfileIntervalSeconds"/> will not be an issue parameter we'll use 600.
    /// </summary>
    private const ushort RADFLASH_DEFAULT_HISTORYSTEP_SECONDS = 600;
    /// <summary>
    /// Fast-history dose-rate trigger used by Issue, which converts it from storage units to Sv/h
    /// before writing it. Return declares a local constant with the same name and value.
    /// </summary>
    private const float FAST_HISTORY_DOSE_RATE_THRESHOLD = 2.5f;

    /// <summary>
    /// The historic HP10DoseAlarmThreshold is reported in MilliSievert so near 0 values can't be set as around 1µSv seems to be a readable value
    /// </summary>
    private static readonly ThresholdsFrame RADFLASH_DEFAULT_THRESHOLDS = new()
    {
        Hp10DoseThreshold1 = 0.00999f,
        Hp10DoseThreshold2 = 0.00999f,
        Hp10DoseRateThreshold1 = 0.00999f,
        Hp10DoseRateThreshold2 = 0.00999f,
    };

    /// <summary>
    /// Returned unchanged by GetSupportedFeatures.
    /// </summary>
    public const DosemeterFeatures RADFLASH_SUPPORTED_FEATURES = DosemeterFeatures.Doses |
                                                                 DosemeterFeatures.ClearDose |
                                                                 DosemeterFeatures.Capacity |
                                                                 DosemeterFeatures.AlarmBeeper |
                                                                 DosemeterFeatures.SetThresholds |
                                                                 DosemeterFeatures.SetClock |
                                                                 DosemeterFeatures.SetClockOffset |
                                                                 DosemeterFeatures.ReadProfile;

    /// <summary>
    /// Rebuilt on every access, so the prefix follows the current DisplayName. Each line is logged
    /// as "RadFlash/&lt;serial&gt; | &lt;message&gt;".
    /// </summary>
    private ILogger log => LogHelper.GetLogger<RadFlashDevice>().WithFormat(DisplayName + " | {0}");

    /// <summary>
    /// Initialize a new class to encapsulate interactions with a RadFlash device.
    /// </summary>
    /// <param name="bluetoothSession"></param>
    public RadFlashDevice(IBluetoothSession bluetoothSession)
    {
        this.bluetoothSession = bluetoothSession;
        this.binarySerializer = new BinarySerializer();
        // The CRC configuration must match the device. Both sending and checking use this one
        // instance.
        this.crc = CRCFactory.Instance.Create(CRCConfig.CRC8_MAXIM);

        // Connection info is fixed at construction from the session's reader id, serial number and
        // Bluetooth address.
        ConnectionInfo = new BluetoothConnectionInfo(
            bluetoothSession.ReaderId,
            sensorType: RADFLASH_SENSOR_TYPE,
            serialNo: bluetoothSession.SerialNumber,
            DosemeterMake.Docrates,
            bluetoothAddress: bluetoothSession.BluetoothAddress);
        log.Debug(m => m("Constructed new RadFlash EPD instance for {0}.", SerialNumber));
    }

    /// <inheritdoc />
    public void Dispose()
    {
        // The session is disposed before the source is cancelled. After the first call, later
        // calls do nothing.
        disposeMutex.InvokeOnce(() =>
        {
            ((IDisposable)bluetoothSession)?.Dispose();
            // Cancelling here signals every linked token created by operations still running.
            cts.Cancel();
            cts.Dispose();
        });
    }

    /// <inheritdoc />
    public ulong BluetoothAddress => bluetoothSession.BluetoothAddress;

    /// <inheritdoc />
    public string SerialNumber => bluetoothSession.SerialNumber;

    /// <inheritdoc />
    public bool IsConnected { get; set; }

    /// <inheritdoc />
    public IDosemeterConnectionInfo ConnectionInfo { get; }

    /// <inheritdoc />
    public string DisplayName => $"RadFlash/{SerialNumber}";

    /// <summary>
    /// Requires RadFlashSettings. It pairs, validates the thresholds, builds the messages, and
    /// reads the firmware version and the current general settings from the device. It then writes
    /// reset, clock, thresholds, history step and general settings, in that order. Any failure
    /// throws; on success the returned response is empty.
    /// </summary>
    public async Task<EpdIssueReturnResponse> Issue(string wearerId, string wearerName, string activityCode, SensorSettings settings, CancellationToken token, byte? zoneId = null, Unit<DoseRate> doseRateUnit = null)
    {
        // The type pattern also rejects null; the message then shows an empty type name.
        if(settings is not RadFlashSettings radFlashSettings)
            throw new ArgumentException($"Sensor settings of type '{settings?.GetType().FullName}' cannot be used to issue a {nameof(RadFlashDevice)}.", nameof(settings));

        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(token, cts.Token);
        var result = new EpdIssueReturnResponse();

        log.Debug(m => m("Starting write settings characteristic on {0} for issue", SerialNumber));
        // A false result from pairing aborts the issue before anything is read or written.
        var paired = await this.bluetoothSession.PairAsync(SerialNumber, linkedCts.Token);

        if(!paired)
        {
            throw new Exception($"Unable to issue RadFlash/{this.SerialNumber}. Unable to pair.");
        }

        log.Debug(m => m("Successfully paired with {0}", SerialNumber));

        // Validate thresholds before sending to device
        ValidateThresholds(radFlashSettings);

        // The dose thresholds are converted to mSv and divided by 1000, so the frame holds Sv: a 5
        // mSv setting goes out as 0.005. Both dose slots get the alarm value. Rate slot 1 gets the
        // warning and slot 2 the alarm, in Sv/h. ReadSettings reads them back from the same slots.
        var thresholdsMessage = new SettingsMessage
        {
            Action = RadFlashSettingsType.Thresholds,
            Frame  = new ThresholdsFrame
            {
                Hp10DoseThreshold1     = (float)Dose.Millisievert.FromStorageUnit(radFlashSettings.Hp10DoseAlarmThreshold) / 1000f,
                Hp10DoseThreshold2     = (float)Dose.Millisievert.FromStorageUnit(radFlashSettings.Hp10DoseAlarmThreshold) / 1000f,
                Hp10DoseRateThreshold1 = (float)DoseRate.Sievert_h.FromStorageUnit(radFlashSettings.Hp10DoseRateWarningThreshold),
                Hp10DoseRateThreshold2 = (float)DoseRate.Sievert_h.FromStorageUnit(radFlashSettings.Hp10DoseRateAlarmThreshold)
            }
        };

        // One action combines the three reset flags, including ResetAll. The thresholds frame is
        // reused as the message body.
        var clearDoseMessage = new SettingsMessage
        {
            Action = RadFlashSettingsType.ResetDose | RadFlashSettingsType.ResetDoseRateStats | RadFlashSettingsType.ResetAll,
            Frame  = thresholdsMessage.Frame
        };

        // Sets the device clock to the current UTC time in Unix seconds, cast to uint, with zone
        // UTC+0 and normal time.
        var dateTimeMessage = new SettingsMessage
        {
            Action = RadFlashSettingsType.DateAndTime,
            Frame  = new DateTimeFrame
            {
                DeviceTime    = (uint)((DateTimeOffset)DateTime.UtcNow).ToUnixTimeSeconds(),
                TimeZone      = RadFlashTimeZone.UTC_plus_0_00,
                DaylightSaving = RadFlashDaylightSaving.NormalTime
            }
        };

        // The major version chooses the history step below. ParseFirmwareVersion returns null for
        // text it cannot parse.
        var firmwareVersion = await ReadVersionCharacteristic(linkedCts.Token, CharacteristicUuids.FIRMWARE_VERSION_UUID).ConfigureAwait(false);
        log.Debug(m => m("Firmware version: {0}", firmwareVersion));

        // On firmware major 4, HistoryStep is fixed at 600 s and only FastHistoryStep follows the
        // setting; otherwise both follow it. Example: a 60 s interval gives 600/60 on 4.x and
        // 60/60 on 3.x, and an unset interval gives 600/600. The ushort casts hold because
        // ValidateThresholds keeps a set interval within 1..65535.
        var historyStepMessage = new SettingsMessage
        {
            Action = RadFlashSettingsType.HistoryStep,
            Frame  = new HistoryStepFrame
            {
                // With the RadFlash v4 firmware a different issue to READ-ALL solution is required. It introduces an issue parameter infact to sort this.
                HistoryStep         = firmwareVersion.Major == 4 ? RADFLASH_DEFAULT_HISTORYSTEP_SECONDS : (ushort)radFlashSettings.DoseProfileIntervalSeconds.GetValueOrDefault(RADFLASH_DEFAULT_HISTORYSTEP_SECONDS),
                HistoryType         = HistoryType.Cyclic,
                FastHistoryStep     = (ushort)radFlashSettings.DoseProfileIntervalSeconds.GetValueOrDefault(RADFLASH_DEFAULT_HISTORYSTEP_SECONDS),
                FastDoseRateThreshold = (float)DoseRate.Sievert_h.FromStorageUnit(FAST_HISTORY_DOSE_RATE_THRESHOLD)
            }
        };

        // The device's current general settings are fetched so that only the wearer fields change;
        // all other fields are written back as read.
        var generalSettings = await ReadGeneralSettings(linkedCts.Token);
        // The device stores wearer initials derived from the name and the last three digits of the
        // wearer id.
        var wearerInitials = WearerDetailsHelper.GetInitials(wearerName);
        var lastThreeDigits = WearerDetailsHelper.GetLastThreeWearerIdDigits(wearerId);
        generalSettings.WearerId = lastThreeDigits;
        generalSettings.WearerInitials = wearerInitials;

        var issueGeneralSettingsMessage = new SettingsMessage
        {
            Action = RadFlashSettingsType.GeneralSettings,
            Frame  = generalSettings
        };

        // All messages are serialized before the first write, so a serialization error throws
        // before the device is changed.
        var historyStepData = SerializeMessage(historyStepMessage);
        var writeThresholdsData = SerializeMessage(thresholdsMessage);
        var clearDoseData = SerializeMessage(clearDoseMessage);
        var datetimeData = SerializeMessage(dateTimeMessage);
        var generalSettingsData = SerializeMessage(issueGeneralSettingsMessage);
        log.Trace(m => m("Writing settings characteristic on {0} with values date/clear/thresholds: {3}/{2}/{1}", SerialNumber, writeThresholdsData, clearDoseData, datetimeData));

        // The writes are chained with ||. The first false result skips all later writes, and
        // writes that already succeeded stay applied on the device.
        if(!await this.bluetoothSession.WriteCharacteristicData(ServiceUuids.SERVICE_UUID, CharacteristicUuids.INSTRUMENT_SETTINGS_UUID, clearDoseData, linkedCts.Token)
                     || !await this.bluetoothSession.WriteCharacteristicData(ServiceUuids.SERVICE_UUID, CharacteristicUuids.INSTRUMENT_SETTINGS_UUID, datetimeData, linkedCts.Token)
                     || !await this.bluetoothSession.WriteCharacteristicData(ServiceUuids.SERVICE_UUID, CharacteristicUuids.INSTRUMENT_SETTINGS_UUID, writeThresholdsData, linkedCts.Token)
                     || !await this.bluetoothSession.WriteCharacteristicData(ServiceUuids.SERVICE_UUID, CharacteristicUuids.INSTRUMENT_SETTINGS_UUID, historyStepData, linkedCts.Token)
                     || !await this.bluetoothSession.WriteCharacteristicData(ServiceUuids.SERVICE_UUID, CharacteristicUuids.INSTRUMENT_SETTINGS_UUID, generalSettingsData, linkedCts.Token))
        {
            log.Warn(m => m("Failed to write thresholds to settings characteristic on {0}. Sent date/clear/thresholds: {3}/{2}/{1}", SerialNumber, writeThresholdsData, clearDoseData, datetimeData));
            // Issue turns a failed write into an exception; Return only adds a warning.
            throw new Exception(LocalizedText.RadFlash_UnableToWriteThresholds);
        }
        log.Debug(m => m("Successfully written thresholds to settings characteristic on {0}", SerialNumber));
        return result;
    }

    /// <summary>
    /// Takes the text after the last 'v' and before the first '/' that follows it, then trims it.
    /// For example, "RadFlash v4.2 / b" becomes "4.2" and parses as 4.2. Without a 'v', the whole
    /// string is used. Version.TryParse needs at least major.minor, so "4" returns null and logs a
    /// warning.
    /// </summary>
    internal static Version ParseFirmwareVersion(string firmwareVersionString)
    {
        var firmwareString = firmwareVersionString.Split('v').LastOrDefault().Split('/').FirstOrDefault().Trim();
        if(Version.TryParse(firmwareString?.Trim(), out var parsedVersion))
        {
            return parsedVersion;
        }

        LogHelper.GetLogger<RadFlashDevice>().Warn(m => m("Unable to parse firmware version string '{0}'. Should be in the format x.x", firmwareVersionString));
        return null;
    }

    /// <summary>
    /// Connects if needed, then fills one RadFlashResult from device information, status and
    /// settings, in that order. Each helper sets its own fields. A status CRC mismatch leaves the
    /// status fields at their defaults without throwing.
    /// </summary>
    public async Task<SensorResult> Read(CancellationToken token)
    {
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(token, cts.Token);

        if(!IsConnected)
        {
            await Connect(linkedCts.Token);
        }

        var result = new RadFlashResult
        {
            SerialNo = SerialNumber
        };

        await ReadDeviceInformation(result, linkedCts.Token);
        await ReadStatus(result, linkedCts.Token);
        await ReadSettings(result, linkedCts.Token);

        return result;
    }

    /// <summary>
    /// Resets dose and dose-rate statistics, without ResetAll. It restores the default thresholds,
    /// writes 600 s history steps and blanks the wearer fields. A failed write becomes a warning on
    /// the response; a pairing failure throws.
    /// </summary>
    public async Task<EpdIssueReturnResponse> Return(CancellationToken token)
    {
        // These locals are written without unit conversion. The name
        // FAST_HISTORY_DOSE_RATE_THRESHOLD shadows the class constant of the same name.
        const ushort HISTORY_STEP_SECONDS = 600;
        const float FAST_HISTORY_DOSE_RATE_THRESHOLD = 2.5f;

        var result = new EpdIssueReturnResponse();
        log.Debug(m => m("Starting write settings characteristic on {0} for return", SerialNumber));

        log.Debug(m => m("Waiting to pair with {0}", SerialNumber));
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(token, cts.Token);

        var paired = await bluetoothSession.PairAsync(SerialNumber, linkedCts.Token);

        if(paired)
        {
            log.Debug(m => m("Successfully paired with {0}", SerialNumber));

            // The default frame holds 0.00999 Sv, which is 9.99 mSv, for both dose slots, and
            // 0.00999 Sv/h for both rate slots.
            var thresholdsMessage = new SettingsMessage
            {
                Action = RadFlashSettingsType.Thresholds,
                Frame  = RADFLASH_DEFAULT_THRESHOLDS
            };

            var clearDoseMessage = new SettingsMessage
            {
                Action = RadFlashSettingsType.ResetDose | RadFlashSettingsType.ResetDoseRateStats,
                Frame  = thresholdsMessage.Frame
            };

            var historyStepMessage = new SettingsMessage
            {
                Action = RadFlashSettingsType.HistoryStep,
                Frame = new HistoryStepFrame
                {
                    HistoryStep = HISTORY_STEP_SECONDS,
                    HistoryType = HistoryType.Cyclic,
                    FastHistoryStep     = HISTORY_STEP_SECONDS,
                    FastDoseRateThreshold = FAST_HISTORY_DOSE_RATE_THRESHOLD
                }
            };

            // The general settings are read back so that every field except the wearer details
            // keeps its current device value.
            var generalSettings = await this.ReadGeneralSettings(linkedCts.Token);

            // Overwrite the wearer details to the default
            generalSettings.WearerInitials = "\0\0";
            // The wearer fields are blanked with NUL characters: two for the initials and three
            // for the id.
            generalSettings.WearerId = "\0\0\0";

            var resetGeneralSettingsMessage = new SettingsMessage
            {
                Action = RadFlashSettingsType.GeneralSettings,
                Frame = generalSettings
            };

            var historyStepData = SerializeMessage(historyStepMessage);
            var writeThresholdsData = SerializeMessage(thresholdsMessage);
            var clearDoseData = SerializeMessage(clearDoseMessage);
            var generalSettingsData = SerializeMessage(resetGeneralSettingsMessage);
            log.Trace(m => m("Writing default threshold settings characteristic on {0} with values {1}", SerialNumber, writeThresholdsData));

            // The same short-circuit chain as in Issue, in the order reset, thresholds, history
            // step, general settings. No clock write is made on return.
            if(!await bluetoothSession.WriteCharacteristicData(ServiceUuids.SERVICE_UUID, CharacteristicUuids.INSTRUMENT_SETTINGS_UUID, clearDoseData, linkedCts.Token)
                         || !await bluetoothSession.WriteCharacteristicData(ServiceUuids.SERVICE_UUID, CharacteristicUuids.INSTRUMENT_SETTINGS_UUID, writeThresholdsData, linkedCts.Token)
                         || !await bluetoothSession.WriteCharacteristicData(ServiceUuids.SERVICE_UUID, CharacteristicUuids.INSTRUMENT_SETTINGS_UUID, historyStepData, linkedCts.Token)
                         || !await bluetoothSession.WriteCharacteristicData(ServiceUuids.SERVICE_UUID, CharacteristicUuids.INSTRUMENT_SETTINGS_UUID, generalSettingsData, linkedCts.Token))
            {
                log.Debug(m => m("Failed to write default threshold to settings characteristic on {0}. Sent: {1}/{2}", SerialNumber, writeThresholdsData, clearDoseData));
                // The response stays usable; the caller sees the failure only as this warning.
                result.AddWarning(new DosemeterException(DosemeterExceptionMessage.Hardware_Issue, "Unable to clear doses"));
            }
            else
            {
                log.Debug(m => m("Successfully written default threshold to settings characteristic on {0}", SerialNumber));
            }
        }
        else
        {
            throw new Exception($"Enable to Issue {SerialNumber}. Unable to pair");
        }
        return result;
    }

    /// <summary>
    /// Completes immediately and ignores every argument.
    /// </summary>
    public Task Transfer(SensorSettings settings, CancellationToken token, bool setThresholds = false)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Settings may be null. The requested steps run in the order ResetDoses, SetClock,
    /// SetThresholds, each as a single write. A failed write throws and skips the steps after it.
    /// SetThresholds is silently skipped when no settings were given.
    /// </summary>
    public async Task<EpdIssueReturnResponse> Configure(ConfigureOptions options, DateTimeOffset? clock, SensorSettings settings, CancellationToken token)
    {
        // The pattern accepts null or a RadFlashSettings instance and rejects any other type.
        if(settings is not (null or RadFlashSettings))
            throw new ArgumentException("The settings must be of type RadFlashSettings", nameof(settings));

        var radFlashSettings = settings as RadFlashSettings;
        var result = new EpdIssueReturnResponse();
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(token, cts.Token);

        log.Debug(m => m("Starting write settings characteristic on {0} for issue", SerialNumber));
        var paired = await bluetoothSession.PairAsync(SerialNumber, linkedCts.Token);

        if(!paired)
        {
            throw new Exception($"Unable to issue RadFlash/{SerialNumber}. Unable to pair.");
        }

        log.Debug(m => m("Successfully paired with {0}", SerialNumber));

        if(options.HasFlag(ConfigureOptions.ResetDoses))
        {
            // The reset uses a newly constructed thresholds frame as its body.
            var clearDoseMessage = new SettingsMessage
            {
                Action = RadFlashSettingsType.ResetDose | RadFlashSettingsType.ResetDoseRateStats | RadFlashSettingsType.ResetAll,
                Frame  = new ThresholdsFrame()
            };

            var clearDoseData = SerializeMessage(clearDoseMessage);
            log.Trace(m => m("Writing settings characteristic on {0} with values clear: {1}", SerialNumber, clearDoseData));

            if(await bluetoothSession.WriteCharacteristicData(ServiceUuids.SERVICE_UUID, CharacteristicUuids.INSTRUMENT_SETTINGS_UUID, clearDoseData, linkedCts.Token).ConfigureAwait(false))
            {
                log.Debug(m => m("Successfully written thresholds to settings characteristic on {0}", SerialNumber));
            }
            else
            {
                log.Warn(m => m("Failed to write thresholds to settings characteristic on {0}. Sent clear thresholds: {1}", SerialNumber, clearDoseData));
                throw new Exception(LocalizedText.RadFlash_UnableToWriteThresholds);
            }
        }

        if(options.HasFlag(ConfigureOptions.SetClock))
        {
            var dateTimeMessage = new SettingsMessage
            {
                Action = RadFlashSettingsType.DateAndTime,
                Frame  = new DateTimeFrame
                {
                    DeviceTime    = (uint)((DateTimeOffset)DateTime.UtcNow).ToUnixTimeSeconds(),
                    TimeZone      = RadFlashTimeZone.UTC_plus_0_00,
                    DaylightSaving = RadFlashDaylightSaving.NormalTime,
                }
            };

            var datetimeData = SerializeMessage(dateTimeMessage);
            log.Trace(m => m("Writing settings characteristic on {0} with values date: {1}", SerialNumber, datetimeData));

            if(await bluetoothSession.WriteCharacteristicData(ServiceUuids.SERVICE_UUID, CharacteristicUuids.INSTRUMENT_SETTINGS_UUID, datetimeData, linkedCts.Token).ConfigureAwait(false))
            {
                log.Debug(m => m("Successfully written thresholds to settings characteristic on {0}", SerialNumber));
            }
            else
            {
                log.Debug(m => m("Failed to write thresholds to settings characteristic on {0}. Sent date: {1}", SerialNumber, datetimeData));
                throw new Exception(LocalizedText.RadFlash_UnableToWriteThresholds);
            }
        }

        if(options.HasFlag(ConfigureOptions.SetThresholds) && radFlashSettings is not null)
        {
            // Uses the same unit conversion and slot layout as Issue: dose in Sv from mSv divided
            // by 1000, and rate warning and alarm in slots 1 and 2.
            var thresholdsMessage = new SettingsMessage
            {
                Action = RadFlashSettingsType.Thresholds,
                Frame  = new ThresholdsFrame
                {
                    Hp10DoseThreshold1     = (float)Dose.Millisievert.FromStorageUnit(radFlashSettings.Hp10DoseAlarmThreshold) / 1000f,
                    Hp10DoseThreshold2     = (float)Dose.Millisievert.FromStorageUnit(radFlashSettings.Hp10DoseAlarmThreshold) / 1000f,
                    Hp10DoseRateThreshold1 = (float)DoseRate.Sievert_h.FromStorageUnit(radFlashSettings.Hp10DoseRateWarningThreshold),
                    Hp10DoseRateThreshold2 = (float)DoseRate.Sievert_h.FromStorageUnit(radFlashSettings.Hp10DoseRateAlarmThreshold)
                }
            };

            var writeThresholdsData = SerializeMessage(thresholdsMessage);
            log.Trace(m => m("Writing settings characteristic on {0} with values thresholds: {1}", SerialNumber, writeThresholdsData));

            if(await bluetoothSession.WriteCharacteristicData(ServiceUuids.SERVICE_UUID, CharacteristicUuids.INSTRUMENT_SETTINGS_UUID, writeThresholdsData, linkedCts.Token).ConfigureAwait(false))
            {
                log.Debug(m => m("Successfully written thresholds to settings characteristic on {0}", SerialNumber));
            }
            else
            {
                log.Debug(m => m("Failed to write thresholds to settings characteristic on {0}. Sent thresholds: {1}", SerialNumber, writeThresholdsData));
                throw new Exception(LocalizedText.RadFlash_UnableToWriteThresholds);
            }
        }
        return result;
    }

    public Task<EpdIssueReturnResponse> SetCalibrationDueDate(DateTime calibrationDueDate, CancellationToken token, byte? accessLevel = null, string password = null)
    {
        throw new NotImplementedException();
    }

    public GetSupportedFeaturesResponse GetSupportedFeatures()
    {
        return new GetSupportedFeaturesResponse
        {
            SupportedFeatures = RADFLASH_SUPPORTED_FEATURES
        };
    }

    /// <summary>
    /// Returns a default response; nothing is read from the device.
    /// </summary>
    public Task<GetConfigurationStatusResponse> GetConfigurationStatus(CancellationToken cancellationToken)
    {
        return Task.FromResult(new GetConfigurationStatusResponse());
    }

    /// <summary>
    /// Reports progress 0 before and 100 after. It requests the device's history filtered to the
    /// time window, streams the in-window records to onMeasurementReceived one at a time, and
    /// estimates progress from the spacing of the records.
    /// </summary>
    public async Task ReadDoseProfile(DateTime startTime, DateTime endTime, DateTime readTime, TimeSpan timeOffset, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, Func<double, Task> onProgressPercent, CancellationToken cancellationToken)
    {
        if(onProgressPercent is not null)
            await onProgressPercent(0);

        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cts.Token);

        if(!IsConnected)
        {
            await Connect(linkedCts.Token);
        }

        // Converting a DateTime to DateTimeOffset honours its Kind: Local and Unspecified values
        // are read with the local offset. The window bounds are sent as uint Unix seconds.
        var message = new HistoryRequestMessage
        {
            RequestType = RequestType.TimeFilter,
            TimeFrom = (uint)((DateTimeOffset)startTime).ToUnixTimeSeconds(),
            TimeTo = (uint)((DateTimeOffset)endTime).ToUnixTimeSeconds()
        };

        // Shared state of the handler. Only one handler invocation touches it at a time, because
        // the invocations are chained through pending.
        int? approxRecords = null;
        var totalRecordsReceived = 0.0;
        var lastEventTime = 0u;
        // Each alarm flag latches: once its event arrives it stays true on every later record in
        // this download.
        var latchedDoseRate1Alarm = false;
        var latchedDose1Alarm = false;
        var latchedDoseRate2Alarm = false;
        var latchedDose2Alarm = false;

        // The tail of the handler chain. Each new history message is appended after it.
        var pending = Task.CompletedTask;
        Func<HistoryMessage, Task> processHistoryMessage = async historyMessage =>
        {
            log.Debug(m => m("Received history message from {0}: {1}", SerialNumber, JsonConvert.SerializeObject(historyMessage)));
            // Messages outside the requested window are logged and skipped. They update neither
            // lastEventTime nor the latched alarms.
            if(historyMessage.EventTime >= message.TimeFrom && historyMessage.EventTime <= message.TimeTo)
            {
                // Only timer background records count towards progress.
                if(historyMessage.EventCode == HistoryEventCode.TimerBackgroundRecording)
                {
                    totalRecordsReceived++;

                    // Progress is records received over the estimate, times 100, rounded. With an
                    // estimate of 6, the second counted record reports 33.
                    if(approxRecords is > 0)
                    {
                        var percent = Math.Round(totalRecordsReceived / approxRecords.Value * 100);
                        if(onProgressPercent is not null)
                            await onProgressPercent(percent).ConfigureAwait(false);
                    }
                    else if(lastEventTime > 0)
                    {
                        // The estimate is the window length divided by the gap since the previous
                        // in-window event of any kind. Example: a 3600 s window with a 600 s gap
                        // gives 6. The first timer record has no earlier time, so it neither sets
                        // an estimate nor reports progress.
                        var historyStepSeconds = (int)(historyMessage.EventTime - lastEventTime);
                        approxRecords = (int)((endTime - startTime).TotalSeconds / historyStepSeconds);
                        log.Debug(m => m("Approximate number of dose profile history records calculated as: {0} from interval: {1}", approxRecords, historyStepSeconds));
                    }
                }

                latchedDoseRate1Alarm |= historyMessage.EventCode == HistoryEventCode.DoseRate1ThresholdAlarm;
                latchedDoseRate2Alarm |= historyMessage.EventCode == HistoryEventCode.DoseRate2ThresholdAlarm;
                latchedDose1Alarm |= historyMessage.EventCode == HistoryEventCode.Dose1ThresholdAlarm;
                latchedDose2Alarm |= historyMessage.EventCode == HistoryEventCode.Dose2ThresholdAlarm;
                // Low battery is not latched; it is true only on the record built from that same
                // message.
                var lowBatteryAlarm = historyMessage.EventCode == HistoryEventCode.BatteryLow;

                // Only one measurement is built per distinct second. Later events with the same
                // time only update the latches, which appear on the next record.
                if(historyMessage.EventTime != lastEventTime)
                {
                    var timestamp = DateTimeOffset.FromUnixTimeSeconds(historyMessage.EventTime);

                    if(timestamp >= startTime && timestamp <= endTime)
                    {
                        // The device reports dose in Sv, which is multiplied by 1000 to mSv before
                        // conversion to the storage unit; dose rate is in Sv/h.
                        var record = new RadFlashMeasurement
                        {
                            Timestamp                      = timestamp.UtcDateTime,
                            DoseTimeSeconds                = (int)historyMessage.DoseTimeSeconds,
                            Hp10Dose                       = Dose.Millisievert.ToStorageUnit(historyMessage.Hp10DoseSv * 1000),
                            Hp10DoseRate                   = DoseRate.Sievert_h.ToStorageUnit(historyMessage.Hp10DoseRateSvh),
                            Hp10DoseAlarm1                 = latchedDose1Alarm,
                            Hp10DoseAlarm2                 = latchedDose2Alarm,
                            Hp10DoseRateAlarm1             = latchedDoseRate1Alarm,
                            Hp10DoseRateAlarm2             = latchedDoseRate2Alarm,
                            BatteryLowAlarm                = lowBatteryAlarm
                        };
                        // Awaited, so the next link in the chain does not start until the consumer
                        // has finished with this record.
                        await onMeasurementReceived(new MeasurementReceivedEventArgs(RADFLASH_SENSOR_TYPE, record));
                    }
                }

                lastEventTime = historyMessage.EventTime;
            }
            else
            {
                log.Debug(m => m("Skipping history message as event time {0} is outside range {1}-{2}", historyMessage.EventTime, message.TimeFrom, message.TimeTo));
            }
        };

        // ReadFromHistory's callback is synchronous, so each message is chained onto pending
        // instead of being awaited there. The returned flag, which says whether the end marker
        // arrived, is discarded.
        var _ = await ReadFromHistory(message, historyMessage => pending = ContinueAfter(pending, processHistoryMessage, historyMessage), linkedCts.Token).ConfigureAwait(false);
        // Waits for the last handler in the chain. A handler that threw surfaces here.
        await pending.ConfigureAwait(false);

        if(onProgressPercent is not null)
            await onProgressPercent(100);
    }

    public Task StartDisplayTest(CancellationToken token, int? duration = null)
    {
        throw new NotImplementedException("StartDisplayTest is not supported on RadFlash.");
    }

    public Task SetAccessLevel(byte levelId, string password, CancellationToken token)
    {
        throw new NotImplementedException("SetAccessLevel is not supported on RadFlash.");
    }

    public override string ToString()
    {
        return DisplayName;
    }

    #region Internal members

    /// <summary>
    /// Marks the device disconnected, so the next Read or ReadDoseProfile reconnects, and raises
    /// Removed. It does not cancel the private source.
    /// </summary>
    void IBluetoothDosemeter.DeviceRemoved()
    {
        IsConnected = false;

        Removed?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler Removed;

    #endregion

    #region Helper methods

    /// <summary>
    /// Runs the handler for one history message after the previous one has completed, so the
    /// messages are handled one at a time and in order.
    /// </summary>
    private static async Task ContinueAfter(Task previous, Func<HistoryMessage, Task> next, HistoryMessage historyMessage)
    {
        // Awaiting the previous task rethrows its exception. After a handler fails, every later
        // link and the final await in ReadDoseProfile fail too.
        await previous.ConfigureAwait(false);
        await next(historyMessage).ConfigureAwait(false);
    }

    /// <summary>
    /// Pairing is attempted only if the connect call returns true. If either step returns false,
    /// the method returns false without throwing and leaves IsConnected unchanged. IsConnected is
    /// set only when both succeed.
    /// </summary>
    private async Task<bool> Connect(CancellationToken cancellationToken)
    {
        var connected = false;

        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cts.Token);

        try
        {
            connected = await bluetoothSession.Connect(linkedCts.Token).ConfigureAwait(false)
                        && await bluetoothSession.PairAsync(SerialNumber, linkedCts.Token).ConfigureAwait(false);
        }
        catch(OperationCanceledException e) when(cts.IsCancellationRequested)
        {
            // Reached only when the private source was cancelled, as Dispose does. A cancellation
            // from the caller's token alone falls through to the general catch, which logs it as
            // an error and rethrows.
            log.Warn(m => m("Unable to connect to {0} because it has been removed.", this));
            throw new OperationCanceledException("Unable to connect to " + DisplayName + " because it has been removed.", e, e.CancellationToken);
        }
        catch(Exception e)
        {
            log.Error(m => m("Error connecting to or reading from {0}.", this), e);
            throw;
        }

        if(connected)
        {
            this.IsConnected = true;
        }

        return connected;
    }

    /// <summary>
    /// The ranges are in the settings' own storage units. Each breach throws
    /// ArgumentOutOfRangeException with the property's display name as the parameter name and the
    /// limits in a localized message. A null DoseProfileIntervalSeconds passes, because comparisons
    /// with null are false, and Issue then falls back to 600 s.
    /// </summary>
    private void ValidateThresholds(RadFlashSettings settings)
    {
        // Validate Dose Threshold: 1 to 10,000,000
        if(settings.Hp10DoseAlarmThreshold < 1 || settings.Hp10DoseAlarmThreshold > 10000000)
        {
            var propertyName = typeof(RadFlashSettings).GetProperty(nameof(RadFlashSettings.Hp10DoseAlarmThreshold)).GetDisplayName();
            throw new ArgumentOutOfRangeException(propertyName, settings.Hp10DoseAlarmThreshold, 
                string.Format(LocalizedText.Hp10DoseThresholdOutOfRange, 1, 10000000));
        }

        // Validate Dose Rate Threshold Warning: 0.1 to 1,000,000
        if(settings.Hp10DoseRateWarningThreshold < 0.1 || settings.Hp10DoseRateWarningThreshold > 1000000)
        {
            var propertyName = typeof(RadFlashSettings).GetProperty(nameof(RadFlashSettings.Hp10DoseRateWarningThreshold)).GetDisplayName();
            throw new ArgumentOutOfRangeException(propertyName, settings.Hp10DoseRateWarningThreshold,
                string.Format(LocalizedText.Hp10DoseRateThresholdOutOfRange, 0.1, 1000000));
        }

        if(settings.Hp10DoseRateAlarmThreshold < 0.1 || settings.Hp10DoseRateAlarmThreshold > 1000000)
        {
            var propertyName = typeof(RadFlashSettings).GetProperty(nameof(RadFlashSettings.Hp10DoseRateAlarmThreshold)).GetDisplayName();
            throw new ArgumentOutOfRangeException(propertyName, settings.Hp10DoseRateAlarmThreshold,
                string.Format(LocalizedText.Hp10DoseRateThresholdOutOfRange, 0.1, 1000000));
        }

        // Validate Profile Interval: 1 to 65535 (unsigned short)
        if(settings.DoseProfileIntervalSeconds < 1 || settings.DoseProfileIntervalSeconds > 65535)
        {
            var propertyName = typeof(RadFlashSettings).GetProperty(nameof(RadFlashSettings.DoseProfileIntervalSeconds)).GetDisplayName();
            throw new ArgumentOutOfRangeException(propertyName, settings.DoseProfileIntervalSeconds,
                string.Format(LocalizedText.DoseProfileIntervalSecondsOutOfRange, 1, 65535));
        }
    }

    /// <summary>
    /// Serializes the message, drops its first byte, computes the CRC-8 of the rest and prepends
    /// that hash byte. For example, serializer output [00, A, B, C] becomes [crc(A, B, C), A, B,
    /// C], so the frame length is unchanged.
    /// </summary>
    private byte[] SerializeMessage(object message)
    {
        using var memoryStream = new MemoryStream();
        binarySerializer.Serialize(memoryStream, message);
        // The serializer's first byte is the message's CRC field as it stands before signing, so
        // it is discarded rather than hashed.
        var bytes = memoryStream.ToArray().Skip(CRC_BYTE_LENGTH).ToArray();
        var hash = crc.ComputeHash(bytes);
        return hash.Hash.Concat(bytes).ToArray();
    }

    /// <summary>
    /// ToString(2) keeps only major.minor, so 4.2.1 is stored as "4.2".
    /// </summary>
    private async Task ReadDeviceInformation(RadFlashResult result, CancellationToken cancellationToken)
    {
        log.Debug(m => m("Reading device information characteristics"));
        result.HardwareVersion = (await ReadVersionCharacteristic(cancellationToken, CharacteristicUuids.HARDWARE_VERSION_UUID).ConfigureAwait(false)).ToString(2);
        log.Debug(m => m("Hardware version: {0}", result.HardwareVersion));
        result.FirmwareVersion = (await ReadVersionCharacteristic(cancellationToken, CharacteristicUuids.FIRMWARE_VERSION_UUID).ConfigureAwait(false)).ToString(2);
        log.Debug(m => m("Firmware version: {0}", result.FirmwareVersion));
        result.BluetoothVersion = (await ReadVersionCharacteristic(cancellationToken, CharacteristicUuids.BLUETOOTH_VERSION_UUID).ConfigureAwait(false)).ToString(2);
        log.Debug(m => m("Bluetooth version: {0}", result.BluetoothVersion));
    }

    private async Task<Version> ReadVersionCharacteristic(CancellationToken cancellationToken, Guid characteristicUuid)
    {
        // The version characteristics live in the device information service. Their bytes are
        // decoded as ASCII and parsed with ParseFirmwareVersion.
        var firmwareData = await bluetoothSession.ReadCharacteristicData(ServiceUuids.DEVICE_INFORMATION_UUID, characteristicUuid, cancellationToken).ConfigureAwait(false);
        var firmwareString = Encoding.ASCII.GetString(firmwareData);
        var firmwareVersion = ParseFirmwareVersion(firmwareString);

        return firmwareVersion;
    }

    /// <summary>
    /// Subscribes to the settings characteristic and records each valid notification's action. The
    /// callback returns true once a GeneralSettings message has arrived. If that message's frame
    /// was not a GeneralSettingsFrame, the method returns null.
    /// </summary>
    private async Task<GeneralSettingsFrame> ReadGeneralSettings(CancellationToken cancellationToken)
    {
        GeneralSettingsFrame generalSettings = null;

        log.Debug(m => m("Subscribing to settings characteristic for {0}", SerialNumber));
        var receivedMessages = new HashSet<RadFlashSettingsType>();
        var success = await bluetoothSession.SubscribeToCharacteristic(ServiceUuids.SERVICE_UUID, CharacteristicUuids.INSTRUMENT_SETTINGS_UUID,
            data =>
            {
                // The CRC is computed over every byte after the first and compared with the CRC8
                // field deserialized from that first byte.
                var dataCrc = crc.ComputeHash(data.Skip(CRC_BYTE_LENGTH).ToArray());
                log.Trace(m => m("Received settings characteristic for {0}: {1}, with calculated CRC:{2}", SerialNumber, data, dataCrc.Hash));

                var settings = binarySerializer.Deserialize<SettingsMessage>(data);

                if(settings.CRC8 != dataCrc.Hash.FirstOrDefault())
                {
                    log.Error(m => m("Invalid CRC, received: {0:X}, calculated: {1:X}, data: {2}", settings.CRC8, dataCrc.Hash.FirstOrDefault(), data));
                    // A frame with a bad CRC is ignored. The callback still returns whether a
                    // valid GeneralSettings message has already been recorded.
                    return receivedMessages.Contains(RadFlashSettingsType.GeneralSettings);
                }

                log.Debug(m => m("Got data for action {0} to settings characteristic for {1}", settings.Action, SerialNumber));
                switch(settings.Action)
                {
                    case RadFlashSettingsType.GeneralSettings:
                    {
                        if(settings.Frame is GeneralSettingsFrame receivedGeneralSettingsFrame)
                        {
                            generalSettings = receivedGeneralSettingsFrame;
                        }

                        // The action is recorded even when the frame type does not match, which
                        // ends the wait with generalSettings still null.
                        receivedMessages.Add(settings.Action);
                        break;
                    }

                    default:
                    {
                        receivedMessages.Add(settings.Action);
                        break;
                    }
                }

                return receivedMessages.Contains(RadFlashSettingsType.GeneralSettings);
            }, cancellationToken).ConfigureAwait(false);

        // A false result from the subscription throws; no partial settings are returned.
        if(!success)
        {
            throw new Exception($"Failed to subscribe to instrument settings characteristic.");
        }

        log.Debug(m => m("All settings successfully retrieved for {0} ", SerialNumber));
        return generalSettings;
    }

    /// <summary>
    /// Uses the same subscription and CRC check as ReadGeneralSettings. It finishes only once both
    /// a Thresholds message and a DateAndTime message have arrived, copying their fields into the
    /// result.
    /// </summary>
    private async Task ReadSettings(RadFlashResult result, CancellationToken cancellationToken)
    {
        log.Debug(m => m("Subscribing to settings characteristic for {0}", SerialNumber));

        var receivedMessages = new HashSet<RadFlashSettingsType>();
        var success = await bluetoothSession.SubscribeToCharacteristic(ServiceUuids.SERVICE_UUID, CharacteristicUuids.INSTRUMENT_SETTINGS_UUID,
            data =>
            {
                var dataCrc = crc.ComputeHash(data.Skip(CRC_BYTE_LENGTH).ToArray());
                log.Trace(m => m("Received settings characteristic for {0}: {1}, with calculated CRC:{2}", SerialNumber, data, dataCrc.Hash));

                var settings = binarySerializer.Deserialize<SettingsMessage>(data);

                if(settings.CRC8 != dataCrc.Hash.FirstOrDefault())
                {
                    log.Error(m => m("Invalid CRC, received: {0:X}, calculated: {1:X}, data: {2}", settings.CRC8, dataCrc.Hash.FirstOrDefault(), data));
                    return receivedMessages.Contains(RadFlashSettingsType.Thresholds) && receivedMessages.Contains(RadFlashSettingsType.DateAndTime);
                }

                log.Debug(m => m("Got data for action {0} to settings characteristic for {1}", settings.Action, SerialNumber));
                switch(settings.Action)
                {
                    case RadFlashSettingsType.Thresholds:
                    {
                        if(settings.Frame is ThresholdsFrame frame)
                        {
                            // Mirrors Issue: dose slot 2 in Sv is multiplied by 1000 to mSv for
                            // the alarm threshold, and rate slots 2 and 1 give the alarm and
                            // warning thresholds.
                            result.Hp10DoseAlarmThreshold = Dose.Millisievert.ToStorageUnit(frame.Hp10DoseThreshold2 * 1000f);
                            result.Hp10DoseRateAlarmThreshold = DoseRate.Sievert_h.ToStorageUnit(frame.Hp10DoseRateThreshold2);
                            result.Hp10DoseRateWarningThreshold = DoseRate.Sievert_h.ToStorageUnit(frame.Hp10DoseRateThreshold1);
                        }

                        receivedMessages.Add(settings.Action);
                        break;
                    }

                    case RadFlashSettingsType.DateAndTime:
                    {
                        if(settings.Frame is DateTimeFrame frame)
                        {
                            // The device time is read as Unix seconds.
                            result.DeviceTime = DateTimeOffset.FromUnixTimeSeconds(frame.DeviceTime);
                            result.TimeZone = frame.TimeZone;
                            result.DaylightSaving = frame.DaylightSaving;
                        }

                        receivedMessages.Add(settings.Action);
                        break;
                    }

                    default:
                    {
                        receivedMessages.Add(settings.Action);
                        break;
                    }
                }

                return receivedMessages.Contains(RadFlashSettingsType.Thresholds) && receivedMessages.Contains(RadFlashSettingsType.DateAndTime);
            }, cancellationToken).ConfigureAwait(false);

        if(!success)
        {
            throw new Exception($"Failed to subscribe to instrument settings characteristic.");
        }

        log.Debug(m => m("All settings successfully retrieved for {0} ", SerialNumber));
    }

    private async Task<bool> ReadFromHistory(HistoryRequestMessage historyRequestMessage, Action<HistoryMessage> historyMessageCallback, CancellationToken cancellationToken)
    {
        var success = false;
        var historyRequestBytes = SerializeMessage(historyRequestMessage);
        log.Debug(m => m("Writing history request to characteristic on {0} with values {1}", SerialNumber, historyRequestBytes));

        await bluetoothSession.SubscribeAndWriteToCharacteristic(ServiceUuids.SERVICE_UUID, CharacteristicUuids.INSTRUMENT_HISTORY_UUID, historyRequestBytes,
            data =>
            {
                var receivedEnd = false;

                // An empty or null notification is logged and does not end the stream.
                if(data is { Length: > 0 })
                {
                    var dataCrc = crc.ComputeHash(data.Skip(CRC_BYTE_LENGTH).ToArray());
                    log.Debug(m => m("Received history characteristic for {0}: {1}, with calculated CRC:{2}", SerialNumber, data, dataCrc.Hash));

                    var historyEvent = binarySerializer.Deserialize<HistoryMessage>(data);
                    log.Trace(m => m("Got history event {0}", JsonConvert.SerializeObject(historyEvent)));

                    // The end marker is not passed to the callback; it only sets success and ends
                    // the stream.
                    receivedEnd = historyEvent.EventCode == HistoryEventCode.HistoryEnd;

                    if(!receivedEnd)
                    {
                        historyMessageCallback?.Invoke(historyEvent);
                    }
                    else
                    {
                        log.Debug(m => m("Received history end marker"));
                        success = true;
                    }
                }
                else
                {
                    log.Warn(m => m("No data in response"));
                }
                return receivedEnd;
            }, cancellationToken);

        // True only if the end marker arrived.
        return success;
    }

    /// <summary>
    /// Reads the status characteristic once and checks its CRC. It then copies the measurement
    /// frame's dose, dose time, battery level and alarm flags into the result.
    /// </summary>
    private async Task ReadStatus(RadFlashResult result, CancellationToken cancellationToken)
    {
        log.Debug(m => m("Reading status characteristic for {0}", SerialNumber));
        var statusBytes = await bluetoothSession.ReadCharacteristicData(ServiceUuids.SERVICE_UUID, CharacteristicUuids.INSTRUMENT_STATUS_UUID, cancellationToken);
        var dataCrc = crc.ComputeHash(statusBytes.Skip(CRC_BYTE_LENGTH).ToArray());
        log.Trace(m => m("Received status characteristic for {0}: {1}, with calculated CRC:{2}", SerialNumber, statusBytes, dataCrc.Hash));

        var status = binarySerializer.Deserialize<StatusMessage>(statusBytes);
        var crc8 = dataCrc.Hash.FirstOrDefault();

        // On a CRC mismatch the method returns without filling any field and without throwing.
        if(status.CRC8 != crc8)
        {
            log.Error(m => m("Invalid CRC, received: {0:X}, calculated: {1:X}, data: {2}", status.CRC8, crc8, statusBytes));
            return;
        }

        if(status.Frame is MeasurementFrame frame)
        {
            // The device reports dose in Sv, which is multiplied by 1000 to mSv and then converted
            // to the storage unit.
            result.Hp10Dose = Dose.Millisievert.ToStorageUnit(frame.Hp10DoseSv * 1000f);
            result.DoseTimeSeconds = (int)frame.DoseTimeSeconds;
            result.BatteryLevel = frame.BatteryPercent;
            result.BatteryLowAlarm = frame.Alarms.HasFlag(RadFlashAlarms.LowBatteryAlarmAlarm);
            result.Hp10DoseRateAlarm1 = frame.Alarms.HasFlag(RadFlashAlarms.Hp10DoseRateThresholdAlarm1);
            result.Hp10DoseRateAlarm2 = frame.Alarms.HasFlag(RadFlashAlarms.Hp10DoseRateThresholdAlarm2);
            result.Hp10DoseAlarm1 = frame.Alarms.HasFlag(RadFlashAlarms.Hp10DoseThresholdAlarm1);
            result.Hp10DoseAlarm2 = frame.Alarms.HasFlag(RadFlashAlarms.Hp10DoseThresholdAlarm2);
            // Either the dose overload flag or the dose-rate overload flag sets the over-range
            // alarm.
            result.OverrangeAlarm = frame.Alarms.HasFlag(RadFlashAlarms.DoseOverloadAlarm) || frame.Alarms.HasFlag(RadFlashAlarms.DoseRateOverloadAlarm);
            result.UnitFaultAlarm = frame.Alarms.HasFlag(RadFlashAlarms.GmCounterFaultyAlarm);
        }

        log.Debug(m => m("Successfully read status characteristic for {0}", SerialNumber));
    }

    #endregion
}
