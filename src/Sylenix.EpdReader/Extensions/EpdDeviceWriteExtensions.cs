/*
 * Sends configuration and control commands to an EPD device, choosing per call between the TruDose
 * command set and the Mk2 command set by asking the device IsTruDose (or IsMk2). Most public
 * methods build a request payload and pass it to one of the two SendWriteCommand overloads. Those
 * wrap it in a Command, await the device's typed response and hand it to a callback, which is
 * empty in every call here; sequences that go out together use SendCommands instead. Some
 * operations exist on only one generation, and on the other they either complete without sending
 * anything or throw NotSupportedException. Composite writes (alarm thresholds, custom wearer data,
 * the test display bitmap) first convert settings objects into the device-specific encodings.
 */
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Abstractions;
using QualaNor.SensorTypes.Epd.Enums;
using QualaNor.SensorTypes.Epd.Neutron;
using QualaNor.SensorTypes.Units;
using QualaNor.Providers.TruDose;
using Microsoft.Extensions.Logging;
using System.Data.HashFunction.CRC;
using BinarySerialization;
using Newtonsoft.Json;
using Sylenix.EpdReader.CommandLayer;
using Sylenix.EpdReader.CommandLayer.TruDose;
using Sylenix.EpdReader.CommandLayer.Mk2;
using Sylenix.Linq;
using System.Text;
using Sylenix.Logging;
using CommandId = Sylenix.EpdReader.CommandLayer.TruDose.CommandId;
using Mk2 = Sylenix.EpdReader.CommandLayer.Mk2;

namespace Sylenix.EpdReader.Extensions;

public static class EpdDeviceWriteExtensions
{
    /// <summary>
    /// Expression-bodied, so LogHelper.GetLogger is called again on every use rather than cached in
    /// a field; the logger is keyed to EpdDevice rather than to this static class.
    /// </summary>
    private static ILogger log => LogHelper.GetLogger<EpdDevice>();

    /// <summary>
    /// Largest payload, in bytes, sent in one GraphicData command by WriteTruDoseTestDisplay; the
    /// 336-byte test bitmap therefore goes out as 160, 160 and 16 bytes.
    /// </summary>
    private const int MAX_CHUNK_SIZE = 160;

    /// <summary>
    /// Mk2 overload: builds a Command from the Mk2 command id and optional payload, awaits the
    /// device's reply deserialised as ResponseType, then invokes onResult with it.
    /// ConfigureAwait(true) resumes on the captured context, so the callback runs there.
    /// </summary>
    internal static async Task SendWriteCommand<ResponseType>(this EpdDevice epdDevice, Mk2.CommandId commandId, CancellationToken token, Action<ResponseType> onResult, CommandData? commandData = null) where ResponseType : CommandDataResponse
    {
        var command = new Command(commandId, commandData);
        var result = await epdDevice.SendCommand<ResponseType>(command, token).ConfigureAwait(true);
        onResult(result);
    }

    /// <summary>
    /// TruDose overload, identical to the Mk2 one except for the command id enum; overload
    /// resolution on the id type picks the protocol, so callers must pass the enum that matches the
    /// generation they checked.
    /// </summary>
    internal static async Task SendWriteCommand<ResponseType>(this EpdDevice epdDevice, CommandId commandId, CancellationToken token, Action<ResponseType> onResult, CommandData? commandData = null) where ResponseType : CommandDataResponse
    {
        var command = new Command(commandId, commandData);
        var result = await epdDevice.SendCommand<ResponseType>(command, token).ConfigureAwait(true);
        onResult(result);
    }

    /// <summary>
    /// Sends the TruDose RealTimeClock command without checking IsTruDose, so an Mk2 device is sent
    /// a TruDose command id as well.
    /// </summary>
    public static Task WriteRealTimeClock(this EpdDevice epdDevice, CancellationToken token, DateTime datetime)
    {
        return epdDevice.SendWriteCommand<EmptyResponse>(CommandId.RealTimeClock, token, response =>
        {
        }, commandData: new WriteTimestampRequest(datetime));
    }

    /// <summary>
    /// The Clear* methods below share one shape: a payload-less TruDose command when IsTruDose is
    /// true, otherwise the Mk2 command of matching purpose; only the reply type is awaited and it
    /// is discarded.
    /// </summary>
    public static Task ClearDoses(this EpdDevice epdDevice, CancellationToken token)
    {
        if (epdDevice.IsTruDose())
        {
            return epdDevice.SendWriteCommand<EmptyResponse>(CommandId.ClearDoses, token,
                response => { });
        }

        return epdDevice.SendWriteCommand<EmptyResponse>(Mk2.CommandId.Write_ClearDose, token,
            response => { });
    }

    public static Task ClearFaults(this EpdDevice epdDevice, CancellationToken token)
    {
        if (epdDevice.IsTruDose())
        {
            return epdDevice.SendWriteCommand<EmptyResponse>(CommandId.ClearFaults, token,
                response => { });
        }

        return epdDevice.SendWriteCommand<EmptyResponse>(Mk2.CommandId.Write_ClearFaults, token,
            response => { });
    }

    public static Task ClearPeakRates(this EpdDevice epdDevice, CancellationToken token)
    {
        if (epdDevice.IsTruDose())
        {
            return epdDevice.SendWriteCommand<EmptyResponse>(CommandId.ClearPeakRates, token,
                response => { });
        }

        return epdDevice.SendWriteCommand<EmptyResponse>(Mk2.CommandId.Write_ClearPeakRates, token,
            response => { });
    }

    public static Task ClearTotalDoses(this EpdDevice epdDevice, CancellationToken token)
    {
        if (epdDevice.IsTruDose())
        {
            return epdDevice.SendWriteCommand<EmptyResponse>(CommandId.ClearTotalDoses, token,
                response => { });
        }

        return epdDevice.SendWriteCommand<EmptyResponse>(Mk2.CommandId.Write_ClearTotalDose, token,
            response => { });
    }

    public static Task ClearLatchedAlarms(this EpdDevice epdDevice, CancellationToken token)
    {
        if (epdDevice.IsTruDose())
        {
            return epdDevice.SendWriteCommand<EmptyResponse>(CommandId.ClearLatchedAlarms, token,
                response => { });
        }

        return epdDevice.SendWriteCommand<EmptyResponse>(Mk2.CommandId.Write_ClearLatchedAlarms, token,
            response => { });
    }

    /// <summary>
    /// TruDose only; on any other generation the returned task is already complete and nothing
    /// reaches the device. The default of 0 is sent as is when no value is given.
    /// </summary>
    public static Task WriteMaxStayTime(this EpdDevice epdDevice, CancellationToken token, ushort maxStayTime = 0)
    {
        if (epdDevice.IsTruDose())
        {
            return epdDevice.SendWriteCommand<EmptyResponse>(CommandId.MaxStayTime, token,
                response => { }, commandData: new WriteMaxStayTimeRequest(maxStayTime));
        }
        return Task.CompletedTask;
    }

    public static Task WriteCalibrationDueDate(this EpdDevice epdDevice, CancellationToken token,
        DateTime calibrationDueDate)
    {
        // TruDose only. Worked example: a due date of 2000-01-02 00:00 UTC is 86400 seconds after
        // the base date, so 86400 is sent; the double TotalSeconds is truncated by the uint cast.
        if (epdDevice.IsTruDose())
        {
            // Get time since "rDNA2000 epoch" and convert to UInt32
            TimeSpan timeSinceRDNA2000Epoch = calibrationDueDate.ToUniversalTime() - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            uint seconds = (uint)timeSinceRDNA2000Epoch.TotalSeconds;

            var calibrationDueDateRequest = new WriteCalibrationDueDateRequest(seconds);
            return epdDevice.SendWriteCommand<EmptyResponse>(CommandId.CalibrationDueDate,
                        token,
                        response => { }, commandData: calibrationDueDateRequest);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// TruDose only; other generations return without sending. The code bytes are placed in the
    /// request unchanged.
    /// </summary>
    public static async Task WriteAccessLevel(this EpdDevice epdDevice, CancellationToken token,
        byte[] decryptedCode)
    {
        if (epdDevice.IsTruDose())
        {
            await epdDevice.SendWriteCommand<EmptyResponse>(CommandId.AccessLevel,
                token,
                response => { }, commandData: new WriteAccessLevelRequest
                {
                    DecryptedCode = decryptedCode
                }).ConfigureAwait(true);
        }
    }

    /// <summary>
    /// Both generations take the same DateTime, but Mk2 wraps its payload in Mk2WriteWithLength
    /// while TruDose reuses the timestamp request also used by WriteRealTimeClock.
    /// </summary>
    public static Task WriteReturnForReadTime(this EpdDevice epdDevice, CancellationToken token, DateTime datetime)
    {
        if (epdDevice.IsTruDose())
        {
            return epdDevice.SendWriteCommand<EmptyResponse>(CommandId.ReturnForReadTime, token,
                response => { }, commandData: new WriteTimestampRequest(datetime));
        }

        return epdDevice.SendWriteCommand<EmptyResponse>(Mk2.CommandId.Write_ReturnForReadTime, token,
            response => { }, commandData: new Mk2WriteWithLength
            {
                Data = new Mk2WriteReturnForRead(datetime),
            });
    }

    /// <summary>
    /// TruDose sends one command carrying the on/off state; Mk2 has separate on and off commands
    /// with no payload, so the flag only chooses the command id.
    /// </summary>
    public static Task WriteEpdOnOff(this EpdDevice epdDevice, CancellationToken token, bool epdOn)
    {
        if (epdDevice.IsTruDose())
        {
            return epdDevice.SendWriteCommand<EmptyResponse>(CommandId.EpdOnOff, token,
                response => { }, commandData: new WriteStateValueRequest(epdOn));
        }
        else 
        { 
            if (epdOn)
            {
                return epdDevice.SendWriteCommand<EmptyResponse>(Mk2.CommandId.Write_EpdOn, token,
                    response => { });
            }
            else
            {
                return epdDevice.SendWriteCommand<EmptyResponse>(Mk2.CommandId.Write_EpdOff, token,
                    response => { });
            }
        }
    }

    public static Task WriteTestSound(this EpdDevice epdDevice, CancellationToken token, byte pattern,
        byte volume, byte tone, TimeSpan duration)
    {
        // The value is in half-second steps: seconds are doubled and rounded away from zero, with
        // a floor of 1 for any positive duration. For example 1.25 s gives 2.5, rounded to 3; 0.2
        // s gives 0.4, rounded to 0 and raised to 1; a zero or negative duration gives 0.
        float patternDurationInSeconds = duration <= TimeSpan.Zero
            ? 0
            :
            Math.Max(1, (float)Math.Round(duration.TotalSeconds * 2f /* 0.5 scale */, MidpointRounding.AwayFromZero));

        // No IsTruDose check, so the TruDose TestSound command id is sent whatever the generation.
        return epdDevice.SendWriteCommand<EmptyResponse>(CommandId.TestSound, token,
            response => { }, commandData: new WriteTestSoundRequest(pattern, volume, tone,
                patternDurationInSeconds));
    }

    public static Task WriteTruDoseTelemetryState(this EpdDevice epdDevice, CancellationToken token,
           TelemetryMode telemetryMode, bool telemetryOn)
    {
        return epdDevice.SendWriteCommand<EmptyResponse>(
            CommandId.TelemetryEnable,
            token,
            response =>
            {
            }, commandData: new WriteTelemetryStateRequest(
                telemetryMode,
                telemetryOn));
    }

    /// <summary>
    /// TruDose delegates to WriteTruDoseTelemetryState and ignores config. Mk2 has no telemetry
    /// command, so the change is made in the GeneralControl flags of the supplied config and the
    /// whole config is written back.
    /// </summary>
    public static Task WriteTelemetryState(this EpdDevice epdDevice, CancellationToken token,
            Mk2Config config, TelemetryMode telemetryMode, bool telemetryOn)
    {
        if (epdDevice.IsTruDose())
        {
            return WriteTruDoseTelemetryState(epdDevice, token, telemetryMode, telemetryOn);
        }

        // A telemetry mode of 0 leaves the Mk2 config untouched and sends nothing, whatever
        // telemetryOn is.
        if (telemetryMode != 0)
        {
            if (telemetryOn)
            {
                config.GeneralControl |= GeneralControl.TelemetryAutoTransmit;
            }
            else
            {
                // ANDing with this mask keeps only the seven listed flags, so
                // TelemetryAutoTransmit is cleared together with any other flag not named here.
                config.GeneralControl &= (GeneralControl.StartDetectorTest |
                    GeneralControl.IssueCausesOn | GeneralControl.DisableAbuseAlarm |
                    GeneralControl.DisableDoseThreshAdjust | GeneralControl.DisableRateThreshAdjust |
                    GeneralControl.TelemetryListen | GeneralControl.PreventOnFromButton);
            }

            return epdDevice.SendWriteCommand<EmptyResponse>(
                Mk2.CommandId.Write_Config,
                token,
                response =>
                {
                }, commandData: new Mk2WriteConfigRequest
                {
                    Config = config
                });
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Both generations store the zone ids through their scratchpad command; only the request type
    /// differs.
    /// </summary>
    public static Task WriteZoneIds(this EpdDevice epdDevice, CancellationToken token, byte[] zoneIds)
    {
        if (epdDevice.IsTruDose())
        {
            return epdDevice.SendWriteCommand<EmptyResponse>(CommandId.Scratchpad,
                token,
                response => { }, commandData: new WriteZoneIdsRequest(zoneIds));
        }

        return epdDevice.SendWriteCommand<EmptyResponse>(Mk2.CommandId.Write_ScratchPad, token, response => { }, new Mk2WriteZoneIdsRequest(zoneIds));
    }

    /// <summary>
    /// Converts settings into per-measurand threshold groups and delegates to the params overload.
    /// The settings type must match epdType: neutron types need NeutronEpdSettings and all others
    /// need EpdSettings, otherwise ArgumentException is thrown before anything is sent.
    /// </summary>
    public static Task WriteAlarmThresholds(this EpdDevice epdDevice, CancellationToken token, BaseEpdSettings settings, EpdType epdType)
    {
        bool isNeutronEpd = epdType == EpdType.Mk2Neutron || epdType == EpdType.TruDoseNeutron;

        if ((isNeutronEpd && settings is not NeutronEpdSettings) || (!isNeutronEpd && settings is not EpdSettings))
        {
            throw new ArgumentException($"Invalid settings type {settings.GetType().Name} for EpdType {epdType}");
        }
        
        List<WriteAlarmThresholds>? alarmThresholds = null;

        if (settings is EpdSettings standardEpdSettings)
        {
            // Measurand 0 labels the Hp10 group; the Mk2 branch of the params overload looks for 0
            // when choosing its Hp10 values. Each DoseWarning entry in this method takes the
            // matching DoseAlarm property as its value.
            var hpTenAlarmThreshold = new WriteAlarmThresholds(0, new[] {
                new ThresholdValue{
                    Id = ThresholdType.DoseAlarm,
                    Value = (float)standardEpdSettings.Hp10DoseAlarmThreshold,
                },
                new ThresholdValue{
                    Id = ThresholdType.DoseWarning,
                    Value = (float)standardEpdSettings.Hp10DoseAlarmThreshold,
                },
                new ThresholdValue{
                    Id = ThresholdType.RateAlarm,
                    Value = (float)standardEpdSettings.Hp10DoseRateAlarmThreshold,
                },
                new ThresholdValue{
                    Id = ThresholdType.RateWarning,
                    Value = (float)standardEpdSettings.Hp10DoseRateWarningThreshold,
                }
            });

            var hpSevenAlarmThreshold = new WriteAlarmThresholds(MeasurandType.Hp07, new[] {
                new ThresholdValue{
                    Id = ThresholdType.DoseAlarm,
                    Value = (float)standardEpdSettings.Hp07DoseAlarmThreshold,
                },
                new ThresholdValue{
                    Id = ThresholdType.DoseWarning,
                    Value = (float)standardEpdSettings.Hp07DoseAlarmThreshold,
                },
                new ThresholdValue{
                    Id = ThresholdType.RateAlarm,
                    Value = (float)standardEpdSettings.Hp07DoseRateAlarmThreshold,
                }
            });

            // The Hp07 rate warning is optional; when it is null the Hp07 group carries only three
            // thresholds and the device receives no RateWarning entry for it.
            if (standardEpdSettings.Hp07DoseRateWarningThreshold != null)
            {
                hpSevenAlarmThreshold.Thresholds.Add(new ThresholdValue
                {
                    Id = ThresholdType.RateWarning,
                    Value = (float)standardEpdSettings.Hp07DoseRateWarningThreshold.Value,
                });
            }

            alarmThresholds = new List<WriteAlarmThresholds> { 
                hpTenAlarmThreshold, 
                hpSevenAlarmThreshold
            };
        }
        else if (settings is NeutronEpdSettings neutronEpdSettings)
        {
            // Neutron settings give three groups, in the order Hp10G, Hp10N, then measurand 0 for
            // the combined G+N thresholds. That order matters to the Mk2 branch of the params
            // overload, which takes the first match.
            var neutronAlarmThresholds = new List<WriteAlarmThresholds>();

            neutronAlarmThresholds.Add(new WriteAlarmThresholds(MeasurandType.Hp10G, new[] {
                new ThresholdValue{
                    Id = ThresholdType.DoseAlarm,
                    Value = (float)neutronEpdSettings.HpGDoseAlarmThreshold,
                },
                new ThresholdValue{
                    Id = ThresholdType.DoseWarning,
                    Value = (float)neutronEpdSettings.HpGDoseAlarmThreshold,
                },
                new ThresholdValue{
                    Id = ThresholdType.RateAlarm,
                    Value = (float)neutronEpdSettings.HpGDoseRateAlarmThreshold,
                },
                new ThresholdValue{
                    Id = ThresholdType.RateWarning,
                    Value = (float)neutronEpdSettings.HpGDoseRateWarningThreshold,
                }
            }));

            neutronAlarmThresholds.Add(new WriteAlarmThresholds(MeasurandType.Hp10N, new[] {
                new ThresholdValue{
                    Id = ThresholdType.DoseAlarm,
                    Value = (float)neutronEpdSettings.HpNDoseAlarmThreshold,
                },
                new ThresholdValue{
                    Id = ThresholdType.DoseWarning,
                    Value = (float)neutronEpdSettings.HpNDoseAlarmThreshold,
                },
                new ThresholdValue{
                    Id = ThresholdType.RateAlarm,
                    Value = (float)neutronEpdSettings.HpNDoseRateAlarmThreshold,
                },
                new ThresholdValue{
                    Id = ThresholdType.RateWarning,
                    Value = (float)neutronEpdSettings.HpNDoseRateWarningThreshold,
                }
            }));

            neutronAlarmThresholds.Add(new WriteAlarmThresholds(0, new[] {
                new ThresholdValue{
                    Id = ThresholdType.DoseAlarm,
                    Value = (float)neutronEpdSettings.HpGPlusNDoseAlarmThreshold,
                },
                new ThresholdValue{
                    Id = ThresholdType.DoseWarning,
                    Value = (float)neutronEpdSettings.HpGPlusNDoseAlarmThreshold,
                },
                new ThresholdValue{
                    Id = ThresholdType.RateAlarm,
                    Value = (float)neutronEpdSettings.HpGPlusNDoseRateAlarmThreshold,
                },
                new ThresholdValue{
                    Id = ThresholdType.RateWarning,
                    Value = (float)neutronEpdSettings.HpGPlusNDoseRateWarningThreshold,
                }
            }));


            alarmThresholds = neutronAlarmThresholds;
        }
        else
        {
            throw new InvalidOperationException($"Unknown Settings type {settings.GetType().Name} when writing EPD threholds.");
        }

        // alarmThresholds is non-null here, because each branch that does not throw assigns it.
        return epdDevice.WriteAlarmThresholds(token, alarmThresholds.ToArray());
    }

    /// <summary>
    /// TruDose gets one AlarmThresholdsId command per group, sent as a single batch in the order
    /// given. Mk2 can hold only an Hp10 slot and an Hp07 slot, so the groups are mapped onto those
    /// and written with two fixed commands.
    /// </summary>
    public static async Task WriteAlarmThresholds(this EpdDevice epdDevice, CancellationToken token, params WriteAlarmThresholds[] alarmThresholds)
    {
        if (epdDevice.IsTruDose())
        {
            var commands = alarmThresholds.Select(alarmThreshold =>
            new Command(
                commandId: CommandId.AlarmThresholdsId,
                commandData: alarmThreshold)).ToArray();

            await epdDevice.SendCommands(commands, token).ConfigureAwait(true);
        }
        else
        {
            // First group with measurand 0 or Hp10G. For the neutron list built above, the Hp10G
            // group comes before the measurand 0 group, so Hp10G values are used; Hp10N fills the
            // Hp07 slot on the next line.
            var hpTenThresholds = alarmThresholds.FirstOrDefault(m => m.MeasurandId == 0 || m.MeasurandId == MeasurandType.Hp10G);
            var hpSevenThresholds = alarmThresholds.FirstOrDefault(m => m.MeasurandId == MeasurandType.Hp07 || m.MeasurandId == MeasurandType.Hp10N);

            // The ProtocolRevP2 Mark 2 and Duratrend protocol has a convenient single command for it:

            var protocolRevP2Mk2AndDuratrendDoseRateOffAlarms = new Mk2WriteRateOffThresholdsRequest
            {
                Hp10RateOnAlarm = (uint)(hpTenThresholds?.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.RateAlarm)?.Value ?? 0),
                Hp10RateOnWarning = (uint)(hpTenThresholds?.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.RateWarning)?.Value ?? 0),
                Hp07RateOnAlarm = (uint)(hpSevenThresholds?.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.RateAlarm)?.Value ?? 0),
            };

            // The Mk2 rate command also carries rate-off levels; they are set equal to the rate-on
            // levels, so alarm and warning clear at the same rate that raised them.
            protocolRevP2Mk2AndDuratrendDoseRateOffAlarms.Hp10RateOffAlarm = protocolRevP2Mk2AndDuratrendDoseRateOffAlarms.Hp10RateOnAlarm;
            protocolRevP2Mk2AndDuratrendDoseRateOffAlarms.Hp10RateOffWarning = protocolRevP2Mk2AndDuratrendDoseRateOffAlarms.Hp10RateOnWarning;
            protocolRevP2Mk2AndDuratrendDoseRateOffAlarms.Hp07RateOffAlarm = protocolRevP2Mk2AndDuratrendDoseRateOffAlarms.Hp07RateOnAlarm;

            // Rate thresholds are sent before dose thresholds. A missing group or threshold
            // becomes 0, and rate values are truncated to whole numbers by the uint cast.
            var commands = new[] {
                // First, write the dose rate off thresholds as mentioned above:
                new Command(
                    commandId: Mk2.CommandId.Write_AlarmRateThreshold,
                    commandData: new Mk2WriteWithLength
                    {
                        Data = protocolRevP2Mk2AndDuratrendDoseRateOffAlarms,
                    }),
                // Next, write the dose alarm thresholds:
                new Command(
                    commandId: Mk2.CommandId.Write_AlarmDoseThreshold,
                    commandData: new Mk2WriteWithLength {
                        Data = new Mk2WriteAlarmThresholdRequest
                        {
                            Hp10DoseAlarm = (uint)((hpTenThresholds?.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.DoseAlarm)?.Value ?? 0) * 64),
                            Hp10DoseWarning = (uint)((hpTenThresholds?.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.DoseWarning)?.Value ?? 0) * 64),
                            Hp07DoseAlarm = (uint)((hpSevenThresholds?.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.DoseAlarm)?.Value ?? 0) * 64),
                        }
                    })
            };

            await epdDevice.SendCommands(commands, token).ConfigureAwait(true);
        }
    }

    /// <summary>
    /// TruDose appends a single 0x00 byte after the identifier before sending. On Mk2 only the
    /// identifier type equal to 0 is written, through the wearer-name command; every other type
    /// completes without sending.
    /// </summary>
    private static Task WriteWearerId(this EpdDevice epdDevice, CancellationToken token,
            WearerIdType wearerIdType, byte[] wearerId)
    {
        if (epdDevice.IsTruDose())
        {
            var wearerIdData = wearerId.Concat(new[] { (byte)0x00 });

            return epdDevice.SendWriteCommand<EmptyResponse>(
                CommandId.WearerId,
                token,
                response => { }, commandData: new WriteWearerIdRequest(wearerIdType, wearerIdData));
        }

        if (wearerIdType == 0)
        {
            return epdDevice.SendWriteCommand<EmptyResponse>(
                Mk2.CommandId.Write_WearerName,
                token,
                response => { }, new Mk2WriteWearerNameRequest(wearerId));
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// TruDose only; on other generations the method returns at once. It resolves the dose-rate
    /// display settings, builds the record, serialises it, keeps the first 14 bytes, appends the
    /// CRC-16/X-25 of those bytes and writes the result through WriteWearerData.
    /// </summary>
    public static async Task WriteCustomWearerData(this EpdDevice epdDevice, CancellationToken token, SensorSettings settings,
        Unit<DoseRate>? doseRateUnit = null, EpdCustomWearerData? currentWearerData = null)
    {
        if (!epdDevice.IsTruDose())
        {
            return;
        }

        LoopkupEpdDoseRateUnit(doseRateUnit, out EpdDoseRateUnit? doseRateDisplayUnit, out byte? doseRateDisplayPrecision);
        
        var serializer = new BinarySerializer();
        // CRC-16 produces two bytes, so a serialised record of at least 14 bytes gives a 16-byte
        // payload. A shorter record is not padded: Take returns fewer bytes and the checksum
        // covers only those.
        var hashFunction = CRCFactory.Instance.Create(CRCConfig.X25);

        var wearerData = BuildCustomWearerData(epdDevice, settings, doseRateDisplayUnit, doseRateDisplayPrecision, currentWearerData);

        // We first create a memory stream, serialize
        // the object into the stream and read its
        // content into a byte array.
        using var ms = new MemoryStream();
        
        serializer.Serialize(ms, wearerData);
        
        // For the Sylenix 2000 EPD format, we take the first 14 bytes of the data and append the CRC-16/X-25 checksum.
        var dataBytes = ms.ToArray().Take(14).ToArray();

        var checksum = hashFunction.ComputeHash(dataBytes).Hash;

        var bytes = dataBytes.Concat(checksum).ToArray();
        
        log.Info(m => m("Writing custom wearer data to EPD"));
        
        // ConfigureAwait(false): after this await the method may continue on a thread-pool thread,
        // unlike the SendWriteCommand overloads.
        await epdDevice.WriteWearerData(token, bytes).ConfigureAwait(false);
    }

    /// <summary>
    /// Finds the EpdDoseRateUnit whose display string equals the unit's Name. Values are cast to
    /// nullable first, so no match yields null rather than the enum's default member. Precision is
    /// set only when a unit matched and is capped at 3, so a precision of 5 is sent as 3.
    /// </summary>
    internal static void LoopkupEpdDoseRateUnit(Unit<DoseRate>? doseRateUnit, out EpdDoseRateUnit? doseRateDisplayUnit, out byte? doseRateDisplayPrecision)
    {
        doseRateDisplayUnit = doseRateUnit == null ? null : Enum.GetValues<EpdDoseRateUnit>().Cast<EpdDoseRateUnit?>().FirstOrDefault(u => u?.ToDisplayString() == doseRateUnit.Name);
        doseRateDisplayPrecision = doseRateDisplayUnit == null ? null : (byte)Math.Min(doseRateUnit.Precision, 3);
    }

    /// <summary>
    /// Takes the dose-rate thresholds from the Hp10 fields of standard settings, or from the G+N
    /// fields of neutron settings, and stores either in the record's Hp10 properties. Any other
    /// settings type throws ArgumentException, so nothing is written.
    /// </summary>
    private static EpdCustomWearerData BuildCustomWearerData(EpdDevice epdDevice, SensorSettings settings,
        EpdDoseRateUnit? doseRateDisplayUnit, byte? doseRateDisplayPrecision, EpdCustomWearerData? currentWearerData = null)
    {
        float doseRateWarningThreshold, doseRateAlarmThreshold;
        switch(settings)
        {
            case EpdSettings epdSettings:
                doseRateWarningThreshold = (float)epdSettings.Hp10DoseRateWarningThreshold;
                doseRateAlarmThreshold = (float)epdSettings.Hp10DoseRateAlarmThreshold;
                break;
            case NeutronEpdSettings neutronEpdSettings:
                doseRateWarningThreshold = (float)neutronEpdSettings.HpGPlusNDoseRateWarningThreshold;
                doseRateAlarmThreshold = (float)neutronEpdSettings.HpGPlusNDoseRateAlarmThreshold;
                break;
            default:
                throw new ArgumentException($"Invalid settings type {settings.GetType().Name} for writing custom wearer data", nameof(settings));
        }
        

        // Display unit and precision fall back in order: the looked-up values, then those in
        // currentWearerData, then fixed defaults. A null doseRateUnit therefore keeps whatever the
        // device record already held when the caller supplies it.
        var wearerData = new EpdCustomWearerData()
        {
            Hp10DoseRateWarningThreshold = doseRateWarningThreshold,
            Hp10DoseRateAlarmThreshold = doseRateAlarmThreshold,
            DoseRateDisplayUnit = doseRateDisplayUnit ?? currentWearerData?.DoseRateDisplayUnit ?? (EpdDoseRateUnit)3,
            DoseRateDisplayPrecision = doseRateDisplayPrecision ?? currentWearerData?.DoseRateDisplayPrecision ?? 0,
        };

        log.Debug(m => m("Custom wearer data to write to EPD: {0}", JsonConvert.SerializeObject(wearerData)));

        return wearerData;
    }

    /// <summary>
    /// Writes the current wearer data.
    /// </summary>
    /// <param name="epdDevice">The EPD device.</param>
    /// <param name="token">Cancellation token.</param>
    /// <param name="wearerData">The encoded wearer data to write)</param> 
    public static async Task WriteWearerData(this EpdDevice epdDevice, CancellationToken token,
        byte[] wearerData)
    {
        // Only TruDose devices are written; on other generations the call completes without
        // sending anything.
        if (epdDevice.IsTruDose())
        {
            await epdDevice.SendWriteCommand<EmptyResponse>(
                CommandId.WearerData,
                token,
                response => { }, commandData: new WriteWearerDataRequest(wearerData));
        }
    }

    public static Task DisableChirp(this EpdDevice epdDevice, CancellationToken token, Mk2Config? config = null)
    {
        return epdDevice.EnableDisableChirp(false, token, config);
    }

    public static Task EnableChirp(this EpdDevice epdDevice, CancellationToken token, Mk2Config? config = null)
    {
        return epdDevice.EnableDisableChirp(true, token, config);
    }

    /// <summary>
    /// TruDose sends the state directly. Mk2 has no chirp command, so the full config is written;
    /// disabling sets ChirpRate to 0 on the caller's Mk2Config object first, while enabling sends
    /// the config as passed.
    /// </summary>
    private static Task EnableDisableChirp(this EpdDevice epdDevice, bool enable, CancellationToken token, Mk2Config? config = null)
    {
        if (epdDevice.IsTruDose())
        {
            return epdDevice.SendWriteCommand<EmptyResponse>(
                CommandId.ChirpOnOff,
                token,
                response => { }, commandData: new WriteStateValueRequest { State = enable });
        }

        if (!enable)
        {
            config.ChirpRate = 0;
        }

        return epdDevice.SendWriteCommand<EmptyResponse>(
            Mk2.CommandId.Write_Config,
            token,
            response => { }, commandData: new Mk2WriteConfigRequest
            {
                Config = config,
            }
        );
    }

    /// <summary>
    /// The string is encoded as UTF-8 bytes before being passed on, so characters outside ASCII
    /// take more than one byte each.
    /// </summary>
    public static Task WriteWearerPrimaryId(this EpdDevice epdDevice, CancellationToken token, string wearerId)
    {
        return epdDevice.WriteWearerId(token, WearerIdType.PrimaryIdentity, Encoding.UTF8.GetBytes(wearerId));
    }

    public static Task WriteWearerName(this EpdDevice epdDevice, CancellationToken token, string wearerName)
    {
        return epdDevice.WriteWearerId(token, WearerIdType.Name, Encoding.UTF8.GetBytes(wearerName));
    }

    /// <summary>
    /// Same layout as WriteWearerId: a 0x00 byte is appended and the request goes out under the
    /// WearerId command id with a task identifier type. Mk2 devices get nothing.
    /// </summary>
    private static Task WriteTaskId(this EpdDevice epdDevice, CancellationToken token,
        TaskIdType taskIdType, byte[] wearerId)
    {
        if (epdDevice.IsTruDose())
        {
            var taskIdData = wearerId.Concat(new[] { (byte)0x00 });

            return epdDevice.SendWriteCommand<EmptyResponse>(
                CommandId.WearerId,
                token,
                response => { }, commandData: new WriteTaskIdRequest(taskIdType, taskIdData));
        }

        return Task.CompletedTask;
    }

    public static Task WriteTaskPrimaryId(this EpdDevice epdDevice, CancellationToken token, string taskId)
    {
        return epdDevice.WriteTaskId(token, TaskIdType.PrimaryIdentity, Encoding.UTF8.GetBytes(taskId));
    }

    public static Task WriteTaskName(this EpdDevice epdDevice, CancellationToken token, string taskName)
    {
        return epdDevice.WriteTaskId(token, TaskIdType.Name, Encoding.UTF8.GetBytes(taskName));
    }

    /// <summary>
    /// Sends the baseline command of the device's own generation; neither takes a payload.
    /// </summary>
    public static Task SetBaseline(this EpdDevice epdDevice, CancellationToken token)
    {
        if (epdDevice.IsTruDose())
        {
            return epdDevice.SendWriteCommand<EmptyResponse>(CommandId.SetBaseline, token, response => { });
        }

        return epdDevice.SendWriteCommand<EmptyResponse>(Mk2.CommandId.Write_BaselineCounts, token, response => { });
    }

    /// <summary>
    /// TruDose sets the primary wearer identity first and then issues, both in one SendCommands
    /// batch. Unlike WriteWearerId, no 0x00 byte is appended to the identifier here. Mk2 carries
    /// the identifier inside its single issue request.
    /// </summary>
    public static async Task IssueEpd(this EpdDevice epdDevice, CancellationToken token, string wearerId)
    {
        if (epdDevice.IsTruDose())
        {
            var commands = new Command[] {
                    new Command(
                        commandId: CommandId.WearerId,
                        commandData: new WriteWearerIdRequest(
                            wearerIdType: WearerIdType.PrimaryIdentity,
                            wearerId: Encoding.UTF8.GetBytes(wearerId))),
                    new Command(
                        commandId: CommandId.IssueEPD)
                };

            await epdDevice.SendCommands(commands, token).ConfigureAwait(true);
        }
        else
        {
            await epdDevice.SendWriteCommand<EmptyResponse>(
                    commandId: Mk2.CommandId.Write_IssueEpd,
                    token: token,
                    onResult: response => { }, commandData: new Mk2IssueEpdRequest(Encoding.UTF8.GetBytes(wearerId))).ConfigureAwait(true);
        }
    }

    /// <summary>
    /// TruDose de-issues first and then writes an empty primary wearer identity, in one batch. Mk2
    /// needs only the de-issue command.
    /// </summary>
    public static async Task DeIssueEpd(this EpdDevice epdDevice, CancellationToken token)
    {
        if (epdDevice.IsTruDose())
        {
            var commands = new Command[] {
                    new Command(commandId: CommandId.DeissueEPD),
                    new Command(
                        commandId: CommandId.WearerId,
                        commandData: new WriteWearerIdRequest(
                            wearerIdType: WearerIdType.PrimaryIdentity,
                            wearerId: new byte[]{})),
                };

            await epdDevice.SendCommands(commands, token).ConfigureAwait(true);
        }
        else
        {
            await epdDevice.SendWriteCommand<EmptyResponse>(
                Mk2.CommandId.Write_DeIssueEpd,
                token,
                response => { }).ConfigureAwait(true);
        }
    }

    /// <summary>
    /// TruDose only; other generations complete without sending.
    /// </summary>
    public static Task WriteProtectedSession(this EpdDevice epdDevice, CancellationToken token, bool enable)
    {
        if (epdDevice.IsTruDose())
        {
            return epdDevice.SendWriteCommand<EmptyResponse>(
                    CommandId.ProtectedSession,
                    token,
                    response => { }, commandData: new WriteProtectedSessionRequest(enable));
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Throws NotSupportedException for non-TruDose devices before anything is sent; the period is
    /// sent as a single byte.
    /// </summary>
    public static Task WriteBacklightPeriod(this EpdDevice epdDevice, CancellationToken token, int period)
    {
        if (!epdDevice.IsTruDose())
            throw new NotSupportedException($"Writing the back light period is not supported on device type {epdDevice.EpdGeneration}.");

        return epdDevice.SendWriteCommand<EmptyResponse>(
                CommandId.BacklightPeriod,
                token,
                response => { }, commandData: new WriteBacklightPeriodRequest { Period = (byte)period });
    }

    /// <summary>
    /// TruDose only; the flag is sent as the byte 0x01 or 0x00.
    /// </summary>
    public static Task EnableDisableBacklight(this EpdDevice epdDevice, bool enable, CancellationToken token)
    {
        if (!epdDevice.IsTruDose())
            throw new NotSupportedException($"Enable/Disable back light is not supported on device type {epdDevice.EpdGeneration}.");

        return epdDevice.SendWriteCommand<EmptyResponse>(
                CommandId.BacklightEnable,
                token,
                response => { }, commandData: new WriteBacklightEnableRequest { EnableDisable = (byte)(enable ? 0x01 : 0x00) });
    }

    public static Task TriggerBacklight(this EpdDevice epdDevice, CancellationToken token)
    {
        if (!epdDevice.IsTruDose())
            throw new NotSupportedException($"Triggering back light is not supported on device type {epdDevice.EpdGeneration}.");

        return epdDevice.SendWriteCommand<EmptyResponse>(CommandId.TriggerBacklight,
                token,
                response => { });
    }

    /// <summary>
    /// TruDose only; the enable flag becomes 0x01 or 0x00 and goes out with the chosen display id
    /// in one request.
    /// </summary>
    public static Task WriteOffModeDisplay(
        this EpdDevice epdDevice, CancellationToken token,
        bool enable, OffModeDisplayId displayId)
    {
        if (!epdDevice.IsTruDose())
            throw new NotSupportedException($"Writing off mode display is not supported on device type {epdDevice.EpdGeneration}.");

        return epdDevice.SendWriteCommand<EmptyResponse>(
                CommandId.OffModeDisplay,
                token,
                response => { }, 
                commandData: new WriteOffModeDisplayRequest
                    { EnableDisable = (byte)(enable ? 0x01 : 0x00), DisplayId = displayId });
    }

    /// <summary>
    /// TruDose only; the id and both dimensions are each cast to a single byte for the request.
    /// </summary>
    public static Task WriteGraphicSize(this EpdDevice epdDevice,
        CancellationToken token, GraphicId graphicId, int xSize, int ySize)
    {
        if (!epdDevice.IsTruDose())
            throw new NotSupportedException($"Writing graphic size is not supported on device type {epdDevice.EpdGeneration}.");

        return epdDevice.SendWriteCommand<EmptyResponse>(
                    CommandId.GraphicSize,
                    token,
                    response => { },
                    commandData: new WriteGraphicSizeRequest
                    {
                        Id = (byte)graphicId,
                        XSize = (byte)xSize,
                        YSize = (byte)ySize,
                    });
    }

    /// <summary>
    /// Declares the graphic size first, then streams the bitmap in chunks of at most MAX_CHUNK_SIZE
    /// bytes, each tagged with its byte offset. Chunks are awaited one at a time, so they reach the
    /// device in order.
    /// </summary>
    public static async Task WriteTruDoseTestDisplay(this EpdDevice epdDevice, CancellationToken token, GraphicId graphicId)
    {
        if (!epdDevice.IsTruDose())
            throw new NotSupportedException($"Writing black display is not supported on device type {epdDevice.EpdGeneration}.");

        // This is an alternating bit pattern in a block 112 pixels wide by 24 rows high (112 * 24 = 2688 / 8 bits = 336 bytes).
        var bitmapData = new GraphicBitmapData
        {
            Data = Enumerable.Repeat((byte)0xAA, 336).ToArray(),
            Size = new GraphicBitmapSize(graphicId, 112, 24)
        };

        log.Info("Writing graphic size.");

        // The size is written before any GraphicData command, so the device has the dimensions
        // before the data arrives.
        await epdDevice.WriteGraphicSize(token, graphicId, bitmapData.Size.Width, bitmapData.Size.Height).ConfigureAwait(false);

        log.Info("Finished writing graphic size.");

        var graphicBitmap = new GraphicBitmap
        {
            Meta =
            {
                Id = (byte)bitmapData.Size.Id,
                Width = bitmapData.Size.Width,
                Height = bitmapData.Size.Height,
            },
            Data = new byte[bitmapData.Data.Length]
        };

        Array.Copy(bitmapData.Data, graphicBitmap.Data, bitmapData.Data.Length);

        // Packed size is rows times bytes per row, with each row rounded up to whole bytes: 24 ×
        // ((112 + 7) / 8) = 24 × 14 = 336, which passes the check below.
        ushort pbmSize = (ushort)(graphicBitmap.Meta.Height * ((graphicBitmap.Meta.Width + 7) / 8));

        if (pbmSize > 336)
        {
            log.Error("Invalid PBM size calculation (design error)");

            throw new InvalidOperationException("Invalid PBM size calculation (design error)");
        }

        var state = new GraphicProgressState
        {
            TotalLength = pbmSize,
            CurrentLength = 0,
            Offset = 0,
            Initialising = true
        };

        // With 336 bytes and a limit of 160, this gives three chunks: 160, 160 and 16 bytes.
        var dataChunks = Sylenix.Linq.IEnumerableExtensions.Chunk(graphicBitmap.Data, MAX_CHUNK_SIZE);

        foreach (var chunk in dataChunks)
        {
            byte actualLength = (byte)chunk.Count();

            var toSend = chunk.ToArray();

            if (actualLength > MAX_CHUNK_SIZE)
            {
                throw new ArgumentException("Chunk size exceeds MAX_CHUNK_SIZE");
            }

            // Each chunk's offset is the running total before it is added: 0, 160 and 320 for the
            // three chunks, and the total ends at 336.
            state.Offset = state.CurrentLength;
            state.CurrentLength += actualLength;

            await epdDevice.SendWriteCommand<EmptyResponse>(
                    CommandId.GraphicData,
                    token,
                    response => { },
                    commandData: new WriteGraphicDataRequest
                    {
                        Id = (byte)graphicId,
                        Offset = state.Offset,
                        Length = actualLength,
                        Data = toSend
                    }).ConfigureAwait(false);

            // Initialising is true only until the first chunk has been sent.
            state.Initialising = false;
        }

        log.Info("All chunks sent successfully.");
    }

    /// <summary>
    /// The reverse of the TruDose-only guards: only Mk2 devices are accepted, and any other
    /// generation throws NotSupportedException.
    /// </summary>
    public static Task WriteMk2A2Config(this EpdDevice epdDevice, CancellationToken token, Mk2A2Config config)
    {
        if (!epdDevice.IsMk2())
            throw new NotSupportedException($"Writing A2 config is not supported on device type {epdDevice.EpdGeneration}.");

        return epdDevice.SendWriteCommand<EmptyResponse>(
                Mk2.CommandId.WriteA2Config,
                token,
                response => { }, commandData: new WriteA2ConfigRequest { Config = config });
    }

    /// <summary>
    /// Three writes in sequence, each awaited before the next. All three are TruDose only, so on
    /// another generation the first call throws and nothing is sent; if a later write fails, the
    /// earlier ones have already been applied.
    /// </summary>
    public static async Task WriteDisplayConfig(this EpdDevice epdDevice, DisplayConfig displayConfig, CancellationToken token)
    {
        await epdDevice.EnableDisableBacklight(displayConfig.BackLightEnabled, token).ConfigureAwait(false);
        await epdDevice.WriteBacklightPeriod(token, displayConfig.BackLightPeriod).ConfigureAwait(false);
        await epdDevice.WriteOffModeDisplay(token, displayConfig.OffModeDisplayEnabled, displayConfig.OffModeDisplayId).ConfigureAwait(false);
    }
}
