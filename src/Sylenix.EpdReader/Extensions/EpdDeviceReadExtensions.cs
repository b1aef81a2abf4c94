/*
 * Reads status, identity, dose, count, threshold, wearer and configuration data from an EPD,
 * choosing between the TruDose and Mk2 command sets by the device's EpdGeneration. Most readers
 * build one or more Command objects and send them through the device's SendCommand or
 * SendCommands, usually via the SendReadCommand helpers. Response fields are copied into a
 * caller-supplied BaseEpdResult (an EpdResult or a NeutronEpdResult) or into a local that is
 * returned once the send completes. Callbacks write into captured locals or the shared result
 * object, so those values are only complete after the returned task has finished. Mk2 raw dose
 * values are scaled by 1/64, counts are differences from a baseline with wraparound, and the
 * TruDose access code is decrypted with an AES key derived by SHA-256 from a passphrase.
 */
using System.Security.Cryptography;
using System.Text;
using BinarySerialization;
using Sylenix.EpdReader.CommandLayer;
using Sylenix.EpdReader.CommandLayer.Mk2;
using Sylenix.EpdReader.CommandLayer.TruDose;
using QualaNor.Providers.TruDose;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Abstractions;
using QualaNor.SensorTypes.Epd.Enums;
using QualaNor.SensorTypes.Epd.Neutron;
using System.Data.HashFunction.CRC;
using Microsoft.Extensions.Logging;
using Sylenix.ElectronicDosemeter;
using Sylenix.Logging;
using Newtonsoft.Json;
using CommandId = Sylenix.EpdReader.CommandLayer.TruDose.CommandId;
using Mk2 = Sylenix.EpdReader.CommandLayer.Mk2;
using TruDose = Sylenix.EpdReader.CommandLayer.TruDose;

namespace Sylenix.EpdReader.Extensions
{
    /// <summary>
    /// Reporting extensions for an EPD.
    /// </summary>
    public static class EpdDeviceReadExtensions
    {
        /// <summary>
        /// Fetched from LogHelper on every access rather than cached, and logged under the
        /// EpdDevice category rather than this static class.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<EpdDevice>();

        /// <summary>
        /// Indicates if this EPD is an TruDose device.
        /// </summary>
        public static bool IsTruDose(this EpdDevice epdDevice)
        {
            return epdDevice.EpdGeneration == EpdGeneration.TruDose;
        }

        /// <summary>
        /// Indicates if this EPD is an EPD Mk2 device.
        /// </summary>
        public static bool IsMk2(this EpdDevice epdDevice)
        {
            return epdDevice.EpdGeneration == EpdGeneration.Mk2;
        }

        /// <summary>
        /// Mk2 overload: wraps the id and optional payload in a Command, waits for the typed
        /// response, then calls onResult with it on the resumed context. If SendCommand throws or
        /// is cancelled, onResult is never called and the exception reaches the caller.
        /// </summary>
        internal static async Task SendReadCommand<ResponseType>(this EpdDevice epdDevice, Mk2.CommandId commandId, CancellationToken token, Action<ResponseType> onResult, CommandData commandData = null) where ResponseType : CommandDataResponse
        {
            var command = new Command(commandId, commandData);
            var response = await epdDevice.SendCommand<ResponseType>(command, token).ConfigureAwait(true);
            onResult(response);
        }

        /// <summary>
        /// TruDose overload, chosen by the type of commandId (the TruDose CommandId alias versus
        /// Mk2.CommandId). It differs from the Mk2 overload only by passing true as the third
        /// Command argument, as every TruDose command built in this file also does.
        /// </summary>
        internal static async Task SendReadCommand<ResponseType>(this EpdDevice epdDevice, CommandId commandId, CancellationToken token, Action<ResponseType> onResult, CommandData commandData = null) where ResponseType : CommandDataResponse
        {
            var command = new Command(commandId, commandData, true);
            var response = await epdDevice.SendCommand<ResponseType>(command, token).ConfigureAwait(true);
            onResult(response);
        }

        /// <summary>
        /// Reads the real-time clock into a dosedevice object.
        /// </summary>
        public static Task ReadRealTimeClock(this EpdDevice epdDevice, CancellationToken token, Action<ReadRealTimeClockResponse> onResult)
        {
            // Check EPD Version, prior to TruDose, there was Mk2 only.
            if (IsTruDose(epdDevice))
            {
                // The response type is inferred from onResult's parameter type,
                // ReadRealTimeClockResponse.
                return epdDevice.SendReadCommand(CommandId.RealTimeClock, token, onResult);
            }
            else
            {
                // The Mk2 path has no separate clock command here: it reads the full status and
                // wraps its EpdClock in a ReadRealTimeClockResponse, so callers receive the same
                // shape from either generation.
                return epdDevice.SendReadCommand<Mk2ReadStatusResponse>(Mk2.CommandId.Read_StatusId, token, statusResponse => { onResult(new ReadRealTimeClockResponse() { TimeStamp = statusResponse.EpdClock }); });
            }
        }

        /// <summary>
        /// Reads the return-for-read time.
        /// </summary>
        public static async Task<DateTime> ReadReturnForReadTime(this EpdDevice epdDevice, CancellationToken token)
        {
            // Overwritten by both branches once their reads succeed; it stays the default DateTime
            // only if an exception escapes first.
            var result = new DateTime();

            // Check EPD Version, prior to TruDose, there was Mk2 only.
            if (IsTruDose(epdDevice))
            {
                // The ReturnForReadTime response is parsed as a ReadRealTimeClockResponse, so the
                // time arrives in its TimeStamp field.
                await epdDevice.SendReadCommand(CommandId.ReturnForReadTime, token, (ReadRealTimeClockResponse response) => { result = response.TimeStamp.Value; }).ConfigureAwait(true);
            }
            else
            {
                // Mk2 fetches the whole configuration block and keeps only its ReturnForReadTime.
                var config = await epdDevice.ReadMk2Config(token).ConfigureAwait(true);
                result = config.ReturnForReadTime.Value;
            }
            return result;
        }

        /// <summary>
        /// Get the current very detailed status
        /// </summary>
        /// <param name="epdDevice">The EPD device</param>
        /// <param name="token"></param>
        public static async Task<EpdStatus> ReadStatus(this EpdDevice epdDevice, CancellationToken token)
        {
            // Filled by the callbacks below; which fields get set depends on the generation
            // (Mk2Config is written only on the Mk2 path, IsChirpEnabled only on the TruDose
            // path).
            var result = new EpdStatus();

            // Check EPD Version, MK2 vs TruDose read status and command.
            if (IsTruDose(epdDevice))
            {
                // TelemetryEnable is sent with a request carrying TelemetryMode.On, and its reply
                // is read as a ReadTelemetryStateResponse to report whether telemetry is enabled.
                var telemetryStateRequest = new ReadTelemetryStateRequest() { TelemetryMode = TelemetryMode.On };
                // Listed in the same order as the four response types and four callbacks given to
                // SendCommands below; keep the two lists in step when adding or reordering a
                // command.
                var statusCommands = new Command[]
                {
                    new Command(CommandId.StatusId, null, true),
                    new Command(CommandId.RealTimeClock, null, true),
                    new Command(CommandId.ChirpOnOff, null, true),
                    new Command(CommandId.TelemetryEnable, telemetryStateRequest, true)
                };

                // Each callback writes a disjoint set of EpdStatus fields: status flags and issue
                // count, clock, chirp (Enable equal to 1 means on, any other value off) and
                // telemetry.
                await epdDevice.SendCommands<ReadStatusResponse, ReadRealTimeClockResponse, ReadChirpStatusResponse, ReadTelemetryStateResponse>(statusCommands, token, statusResponse =>
                {
                    // Status
                    result.OperatingStatus = statusResponse.OperatingStatus;
                    result.AlarmStatus = statusResponse.AlarmStatus;
                    result.ErrorStatus = statusResponse.ErrorStatus;
                    result.IssueCount = statusResponse.IssueCount;
                }, clockResponse =>
                {
                    // Clock
                    result.EpdClock = clockResponse.TimeStamp;
                }, chirpResponse =>
                {
                    // Chirp
                    result.IsChirpEnabled = chirpResponse.Enable == 1;
                }, telemetryReadResponse =>
                {
                    // Telemetry
                    result.IsTelemetryEnabled = telemetryReadResponse.IsEnabled;
                }).ConfigureAwait(true);
            }
            else
            {
                // The status and config reads are both started here and awaited together further
                // down, so neither waits for the other before being issued.
                var readMk2StatusCommand = epdDevice.SendReadCommand<Mk2ReadStatusResponse>(Mk2.CommandId.Read_StatusId, token, statusResponse =>
                {
                    // Mk2 status words are translated into the TruDose status types; the operating
                    // and alarm conversions take OtherAlarmsStatus as their extra input, while the
                    // error conversion takes OperatingStatus.
                    result.OperatingStatus = statusResponse.OperatingStatus.AsTruDoseStatus(statusResponse.OtherAlarmsStatus);
                    result.AlarmStatus = statusResponse.AlarmStatus.AsTruDoseStatus(statusResponse.OtherAlarmsStatus);
                    result.ErrorStatus = statusResponse.ErrorStatus.AsTruDoseStatus(statusResponse.OperatingStatus);
                    result.IssueCount = statusResponse.IssueCount;
                    result.EpdClock = statusResponse.EpdClock;
                });

                // Stores the whole Mk2 configuration on the status; IsChirpEnabled reads its
                // ChirpRate for Mk2 devices, so this read must stay part of ReadStatus.
                var readMk2ConfigCommand = epdDevice.SendReadCommand<Mk2ReadConfigResponse>(Mk2.CommandId.Read_Config, token, configResponse =>
                {
                    var config = configResponse.Config;
                    result.Mk2Config = config;
                    // Telemetry is on when the TelemetryAutoTransmit bit is set in GeneralControl.
                    result.IsTelemetryEnabled = config.GeneralControl.HasFlag(GeneralControl.TelemetryAutoTransmit);
                });

                // Completes when both reads finish; if either fails, the awaited task throws and
                // the partially filled result is not returned.
                await Task.WhenAll(readMk2StatusCommand, readMk2ConfigCommand).ConfigureAwait(true);
            }

            return result;
        }

        /// <summary>
        /// Gets the M2K config.
        /// </summary>
        public static async Task<Mk2Config> ReadMk2Config(this EpdDevice epdDevice, CancellationToken token)
        {
            // Replaced by the response's Config inside the callback; the fresh instance is only a
            // placeholder until the read completes.
            var result = new Mk2Config();

            await epdDevice.SendReadCommand<Mk2ReadConfigResponse>(Mk2.CommandId.Read_Config, token, configResponse =>
            {
                result = configResponse.Config;
            }).ConfigureAwait(true);

            return result;
        }

        /// <summary>
        /// Reads EPD status and clock and stores the result in the result object.
        /// </summary>
        public static async Task ReadStatus(this EpdDevice epdDevice, CancellationToken token, BaseEpdResult result)
        {
            // Runs the full generation-specific status read, then copies its fields onto the
            // caller's result object.
            var readStatus = await epdDevice.ReadStatus(token).ConfigureAwait(true);
            result.OperatingStatus = readStatus.OperatingStatus;
            result.AlarmStatus = readStatus.AlarmStatus;
            result.ErrorStatus = readStatus.ErrorStatus;
            result.IssueCount = readStatus.IssueCount;
            // The clock is stored as an int count of seconds since the epoch rather than as a
            // timestamp object.
            result.EpdClock = (int)readStatus.EpdClock.SecondsSinceEpoch;
            result.IsTelemetryEnabled = readStatus.IsTelemetryEnabled;
        }

        /// <summary>
        /// Determines the EPD type
        /// </summary>
        public static async Task<EpdType> ReadEpdType(this EpdDevice epdDevice, CancellationToken token)
        {
            // A throwaway EpdResult receives the full identity read; only its EpdType, which both
            // identity branches set, is returned.
            var epdResult = new EpdResult();
            await epdDevice.ReadEpdIdentities(token, epdResult).ConfigureAwait(true);
            return epdResult.EpdType.Value;
        }

        /// <summary>
        /// Reads the EPD identities and store the result in the result object.
        /// </summary>
        public static Task ReadEpdIdentities(this EpdDevice epdDevice, CancellationToken token, BaseEpdResult result)
        {
            if (IsTruDose(epdDevice))
            {
                // TruDose identity: firmware version packed by ConvertTruDoseVersionToInt, variant
                // cast directly to EpdType, and hardware version as Major*10+Minor, so mark 2.1
                // gives 21.
                return epdDevice.SendReadCommand(CommandId.EpdIdentitiesId, token, (ReadEpdIndentitiesResponse identityResponse) =>
                {
                    result.SerialNo = identityResponse.EpdId.ToString();
                    result.SwVer = ConvertTruDoseVersionToInt(identityResponse.FirmwareVersion);
                    result.EpdType = (EpdType)identityResponse.EpdVariant;
                    result.HwVer = identityResponse.MarkNumber.Major * 10 + identityResponse.MarkNumber.Minor;
                });
            }
            else
            {
                return epdDevice.SendReadCommand(Mk2.CommandId.Read_EpdIdentitiesId, token, (Mk2ReadEpdIndentitiesResponse identityResponse) =>
                {
                    result.SerialNo = identityResponse.EpdId.ToString();
                    // Mk2 type is held in bits 8 to 12 of FunctionFlags: masking with 0x1F00 and
                    // shifting right by 8 turns flags 0x0345 into 0x0300 and then 3.
                    result.EpdType = (EpdType)((short)(identityResponse.FunctionFlags & 0x1F00) >> 8);
                    result.HwVer = identityResponse.HardwareVersion;
                    result.SwVer = identityResponse.FirmwareVersion;
                });
            }
        }

        /// <summary>
        /// Reads the EPD doses and stores the result in the result object.
        /// </summary>
        public static Task ReadDoses(this EpdDevice epdDevice, CancellationToken token, BaseEpdResult result, EpdType epdType)
        {
            if (IsTruDose(epdDevice))
            {
                // For a TruDose neutron device, the gamma (Hp10G) and neutron (Hp10N) measurands
                // take the place of Hp10 and Hp07 when entries are looked up in the response
                // lists.
                var hp10Measurand = epdType == EpdType.TruDoseNeutron ? MeasurandType.Hp10G : MeasurandType.Hp10;
                var hp07Measurand = epdType == EpdType.TruDoseNeutron ? MeasurandType.Hp10N : MeasurandType.Hp07;

                // Doses, total doses and quality data are sent together; their order matches the
                // three response types and callbacks given to SendCommands.
                var commands = new Command[]{
                    new Command(CommandId.DosesId, new ReadDosesRequest(), true),
                    new Command(CommandId.TotalDosesId, new ReadDosesRequest(), true),
                    new Command(CommandId.QualityDataId, null, true)
                    };

                return epdDevice.SendCommands<ReadDosesResponse, ReadTotalDosesResponse, ReadQualityDataResponse>(commands, token, readDosesResponse =>
                {
                    if (result is EpdResult epdResult)
                    {
                        // A measurand absent from the response yields 0 for Hp10.
                        epdResult.Hp10Dose = readDosesResponse.Doses.FirstOrDefault(m => m.Id == (hp10Measurand))?.Value ?? 0;
                        epdResult.Hp07Dose = readDosesResponse.Doses.FirstOrDefault(m => m.Id == (hp07Measurand))?.Value; // Don't set a default here as this value is not available on some EPDs
                    }
                    else if (result is NeutronEpdResult neutronEpdResult)
                    {
                        // Neutron results get the gamma and neutron doses, defaulting to 0, and
                        // their sum as the combined dose.
                        neutronEpdResult.HpGDose = readDosesResponse.Doses.FirstOrDefault(m => m.Id == hp10Measurand)?.Value ?? 0;
                        neutronEpdResult.HpNDose = readDosesResponse.Doses.FirstOrDefault(m => m.Id == hp07Measurand)?.Value ?? 0;
                        neutronEpdResult.HpGPlusNDose = neutronEpdResult.HpGDose + neutronEpdResult.HpNDose;
                    }
                    else
                    {
                        throw new InvalidOperationException($"Unknown EpdResult type {result.GetType().Name} when handling TruDose dose responses");
                    }
                }, totalDosesResponse =>
                {
                    if (result is EpdResult epdResult)
                    {
                        // Unlike the current Hp07 dose, the Hp07 total falls back to 0 when the
                        // measurand is absent.
                        epdResult.Hp10TotalDose = totalDosesResponse.Doses.FirstOrDefault(m => m.Id == hp10Measurand)?.Value ?? 0;
                        epdResult.Hp07TotalDose = totalDosesResponse.Doses.FirstOrDefault(m => m.Id == hp07Measurand)?.Value ?? 0;
                    }
                    else if (result is NeutronEpdResult)
                    {
                        /* Ignore total dose for Neutron type EPDs */
                    }
                    else
                    {
                        throw new InvalidOperationException($"Unknown EpdResult type {result.GetType().Name} when handling TruDose totaldose responses");
                    }
                }, qualityDataResponse =>
                {
                    // Quality fields are written for any result type; QualityFlags is narrowed to
                    // ushort.
                    result.Knocks = qualityDataResponse.Knocks;
                    result.Resets = qualityDataResponse.PowerCycles;
                    result.QualityData = (ushort)qualityDataResponse.QualityFlags;
                });
            }
            else
            {
                return epdDevice.SendReadCommand(Mk2.CommandId.Read_Doses, token, (Mk2ReadDosesResponse readDosesResponse) =>
                {
                    if (result is EpdResult epdResult)
                    {
                        // Mk2 reports doses as raw integers scaled by 64: a raw 320 becomes 5.0.
                        // Dose1 feeds Hp10 or HpG and Dose2 feeds Hp07 or HpN.
                        epdResult.Hp10Dose = (float)readDosesResponse.Dose1 / 64;
                        epdResult.Hp07Dose = (float)readDosesResponse.Dose2 / 64;
                        epdResult.Hp10TotalDose = (float)readDosesResponse.TotalDose1 / 64;
                        epdResult.Hp07TotalDose = (float)readDosesResponse.TotalDose2 / 64;
                    }
                    else if (result is NeutronEpdResult neutronEpdResult)
                    {
                        neutronEpdResult.HpGDose = (float)readDosesResponse.Dose1 / 64;
                        neutronEpdResult.HpNDose = (float)readDosesResponse.Dose2 / 64;
                        neutronEpdResult.HpGPlusNDose = neutronEpdResult.HpGDose + neutronEpdResult.HpNDose;
                    }
                    else
                    {
                        throw new InvalidOperationException($"Unknown EpdResult type {result.GetType().Name} when handling MK2 dose responses");
                    }

                    // These follow the type branch, so an unknown result type throws before
                    // knocks, resets and quality flags are stored.
                    result.Knocks = readDosesResponse.Knocks;
                    result.Resets = readDosesResponse.Resets;
                    result.QualityData = (ushort)readDosesResponse.QualityFlags;
                });
            }
        }

        /// <summary>
        /// Reads the EPD peak rates and stores the result in the result object.
        /// </summary>
        public static Task ReadPeakRates(this EpdDevice epdDevice, CancellationToken token, BaseEpdResult result, TimeSpan timeAdjustment, EpdType epdType)
        {
            // Same test as IsTruDose, written out inline.
            if (epdDevice.EpdGeneration == EpdGeneration.TruDose)
            {
                var hp10Measurand = epdType == EpdType.TruDoseNeutron ? MeasurandType.Hp10G : MeasurandType.Hp10;
                var hp07Measurand = epdType == EpdType.TruDoseNeutron ? MeasurandType.Hp10N : MeasurandType.Hp07;
                // The TruDose peak-rate read carries a ReadPeakRatesRequest as its payload; each
                // peak time is the device timestamp shifted by timeAdjustment.
                return epdDevice.SendReadCommand(CommandId.PeakRatesId, token, (ReadPeakRatesResponse readPeakRatesResponse) =>
                {
                    var peakRateDevice1 = readPeakRatesResponse.PeakRates.FirstOrDefault(m => m.Id == hp10Measurand);
                    // When a measurand has no peak entry, its rate and time fields keep whatever
                    // values they already had, and the result-type check for that measurand is
                    // skipped.
                    if(peakRateDevice1 != null)
                    {
                        if(result is EpdResult epdResult)
                        {
                            epdResult.Hp10PeakRate = peakRateDevice1.Value;
                            epdResult.Hp10PeakTime = peakRateDevice1.Timestamp.Value + timeAdjustment;
                        }
                        else if(result is NeutronEpdResult neutronEpdResult)
                        {
                            neutronEpdResult.HpGPeakRate = peakRateDevice1.Value;
                            neutronEpdResult.HpGPeakTime = peakRateDevice1.Timestamp.Value + timeAdjustment;
                        }
                        else
                        {
                            throw new InvalidOperationException($"Unknown EpdResult type {result.GetType().Name} when handling TruDose Hp10/HpG peakrate responses");
                        }
                    }

                    var peakRateDevice2 = readPeakRatesResponse.PeakRates.FirstOrDefault(m => m.Id == hp07Measurand);
                    if(peakRateDevice2 != null)
                    {
                        if(result is EpdResult epdResult)
                        {
                            epdResult.Hp07PeakRate = peakRateDevice2.Value;
                            epdResult.Hp07PeakTime = peakRateDevice2.Timestamp.Value + timeAdjustment;
                        }
                        else if(result is NeutronEpdResult neutronEpdResult)
                        {
                            neutronEpdResult.HpNPeakRate = peakRateDevice2.Value;
                            neutronEpdResult.HpNPeakTime = peakRateDevice2.Timestamp.Value + timeAdjustment;
                        }
                        else
                        {
                            throw new InvalidOperationException($"Unknown EpdResult type {result.GetType().Name} when handling TruDose Hp07/HpN peakrate responses");
                        }
                    }

                }, new ReadPeakRatesRequest());
            }
            else
            {
                // Mk2 returns exactly two peaks: Peak1 maps to Hp10 or HpG and Peak2 to Hp07 or
                // HpN, all four fields set unconditionally with timeAdjustment added to each
                // timestamp.
                return epdDevice.SendReadCommand(Mk2.CommandId.Read_PeakRates, token, (Mk2ReadPeakRatesResponse readPeakRatesResponse) =>
                {
                    if(result is EpdResult epdResult)
                    {
                        epdResult.Hp10PeakRate = readPeakRatesResponse.Peak1;
                        epdResult.Hp10PeakTime = readPeakRatesResponse.Peak1Timestamp.Value + timeAdjustment;
                        epdResult.Hp07PeakRate = readPeakRatesResponse.Peak2;
                        epdResult.Hp07PeakTime = readPeakRatesResponse.Peak2Timestamp.Value + timeAdjustment;
                    }
                    else if(result is NeutronEpdResult neutronEpdResult)
                    {
                        neutronEpdResult.HpGPeakRate = readPeakRatesResponse.Peak1;
                        neutronEpdResult.HpGPeakTime = readPeakRatesResponse.Peak1Timestamp.Value + timeAdjustment;
                        neutronEpdResult.HpNPeakRate = readPeakRatesResponse.Peak2;
                        neutronEpdResult.HpNPeakTime = readPeakRatesResponse.Peak2Timestamp.Value + timeAdjustment;
                    }
                    else
                    {
                        throw new InvalidOperationException($"Unknown EpdResult type {result.GetType().Name} when handling Mk2 peakrate responses");
                    }
                });
            }
        }

        /// <summary>
        /// Indicates if chirp is currently enabled on this device.
        /// </summary>
        public static async Task<bool> IsChirpEnabled(this EpdDevice epdDevice, CancellationToken token)
        {
            if (IsTruDose(epdDevice))
            {
                // Set by the callback; only an Enable value of exactly 1 counts as enabled.
                byte response = 0;
                await epdDevice.SendReadCommand(CommandId.ChirpOnOff, token, (ReadChirpStatusResponse readChirpStatusResponse) =>
                {
                    response = readChirpStatusResponse.Enable;
                }).ConfigureAwait(true);

                return response == 1;
            }
            else
            {
                // Mk2 has no chirp query here, so the full status read (status plus config) is
                // used and any non-zero ChirpRate counts as enabled.
                var status = await epdDevice.ReadStatus(token).ConfigureAwait(true);
                return status.Mk2Config.ChirpRate != 0;
            }
        }

        /// <summary>
        /// Reads the EPD counts and stores the result in the result object.
        /// </summary>
        public static async Task ReadCounts(this EpdDevice epdDevice, CancellationToken token, BaseEpdResult result)
        {
            if (IsTruDose(epdDevice))
            {
                // Current counts and baseline counts are read in one batch; the returned array
                // keeps request order, which the positional casts below rely on.
                var commandCounts = new Command(CommandId.CountsId, new ReadCountsRequest(), true);
                var commandBaselineCounts = new Command(CommandId.BaselineCountsId, null, true);

                var responses = await epdDevice.SendCommands(new[] { commandCounts, commandBaselineCounts }, token).ConfigureAwait(true);
                var readCounts = (ReadCountsResponse)responses[0];
                var readBaselines = (ReadBaselineCountsResponse)responses[1];

                // Each counter is reported as current minus baseline for that counter type, with
                // wraparound handled by GetActualCounts.
                result.HgCounts = GetActualCounts(readCounts.Counters, readBaselines.Counters, CounterType.Counter_Hg1);
                result.Hg2Counts = GetActualCounts(readCounts.Counters, readBaselines.Counters, CounterType.Counter_Hg2);

                result.SgCounts = GetActualCounts(readCounts.Counters, readBaselines.Counters, CounterType.Counter_Sg1);
                result.Sg2Counts = GetActualCounts(readCounts.Counters, readBaselines.Counters, CounterType.Counter_Sg2);
                result.Sg3Counts = GetActualCounts(readCounts.Counters, readBaselines.Counters, CounterType.Counter_Sg3);

                result.FbCounts = GetActualCounts(readCounts.Counters, readBaselines.Counters, CounterType.Counter_Fb1);
                result.Fb2Counts = GetActualCounts(readCounts.Counters, readBaselines.Counters, CounterType.Counter_Fb2);

                // The An1 counter feeds both BcCounts and An1Counts.
                result.BcCounts = result.An1Counts = GetActualCounts(readCounts.Counters, readBaselines.Counters, CounterType.Counter_An1);
                result.FnCounts = GetActualCounts(readCounts.Counters, readBaselines.Counters, CounterType.Counter_Fn1);
                result.Fn2Counts = GetActualCounts(readCounts.Counters, readBaselines.Counters, CounterType.Counter_Fn2);
            }
            else
            {
                // Mk2 parses both current and baseline replies as Mk2CountsResponse and fills only
                // four counters.
                var commandRead = new Command(Mk2.CommandId.Read_Counts, null);
                var commandBaseline = new Command(Mk2.CommandId.Read_BaselineCounts, null);
                var responses = await epdDevice.SendCommands(new[] { commandRead, commandBaseline }, token).ConfigureAwait(true);

                var readCounts = (Mk2CountsResponse)responses[0];
                var readBaselines = (Mk2CountsResponse)responses[1];

                // The uint overload is called directly with (baseline, current) and its result
                // cast to int; on Mk2, BcCounts comes from the Sg2 counter rather than An1.
                result.HgCounts = (int)GetActualCounts(readBaselines.Counter_Hg1, readCounts.Counter_Hg1);
                result.SgCounts = (int)GetActualCounts(readBaselines.Counter_Sg1, readCounts.Counter_Sg1);
                result.FbCounts = (int)GetActualCounts(readBaselines.Counter_Fb1, readCounts.Counter_Fb1);
                result.BcCounts = (int)GetActualCounts(readBaselines.Counter_Sg2, readCounts.Counter_Sg2);
            }
        }

        /// <summary>
        /// Reads the EPD alarm thresholds and stores the result in the result object.
        /// </summary>
        public static async Task ReadAlarmThresholds(this EpdDevice epdDevice, CancellationToken token, BaseEpdResult result, EpdType epdType)
        {
            if (epdDevice.EpdGeneration == EpdGeneration.TruDose)
            {
                // The result class must match the EPD type (NeutronEpdResult for TruDoseNeutron,
                // EpdResult otherwise); a mismatch throws ArgumentException before anything is
                // sent.
                if ((epdType == EpdType.TruDoseNeutron && !(result is NeutronEpdResult)) || (epdType != EpdType.TruDoseNeutron && !(result is EpdResult)))
                {
                    throw new ArgumentException($"Invalid result type {result.GetType().Name} for EpdType {epdType}");
                }

                // Response indices depend on this order: 0 is the primary measurand's thresholds,
                // 1 the rate-off percentages, 2 the second measurand, and for neutron devices 3
                // the Hp10 combined thresholds.
                var commands = new List<Command>();

                if (epdType != EpdType.TruDoseNeutron)
                {
                    commands.Add(new Command(CommandId.AlarmThresholdsId, new ReadAlarmThresholdsRequest(MeasurandType.Hp10), true));
                    commands.Add(new Command(CommandId.RateOffThresholdsId, new ReadRateOffThresholdsRequest(), true));
                    commands.Add(new Command(CommandId.AlarmThresholdsId, new ReadAlarmThresholdsRequest(MeasurandType.Hp07), true));
                }
                else
                {
                    commands.Add(new Command(CommandId.AlarmThresholdsId, new ReadAlarmThresholdsRequest(MeasurandType.Hp10G), true));
                    commands.Add(new Command(CommandId.RateOffThresholdsId, new ReadRateOffThresholdsRequest(), true));
                    commands.Add(new Command(CommandId.AlarmThresholdsId, new ReadAlarmThresholdsRequest(MeasurandType.Hp10N), true));
                    commands.Add(new Command(CommandId.AlarmThresholdsId, new ReadAlarmThresholdsRequest(MeasurandType.Hp10), true));
                }

                var responses = await epdDevice.SendCommands(commands.ToArray(), token).ConfigureAwait(true);

                // AlarmThreshold, Rate-off, AlarmThreshold
                var rsp0 = (ReadAlarmThresholdsByTypeResponse)responses[0];
                var rsp1 = (ReadRateOffThresholdsResponse)responses[1];
                var rsp2 = (ReadAlarmThresholdsByTypeResponse)responses[2];

                if (result is EpdResult epdResult)
                {
                    epdResult.Hp10DoseAlarm = rsp0.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.DoseAlarm)?.Value ?? 0;
                    epdResult.Hp10RateOnAlarm = rsp0.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.RateAlarm)?.Value ?? 0;
                    epdResult.Hp10RateOnWarning = rsp0.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.RateWarning)?.Value ?? 0;
                    // Rate-off levels are rate-on levels scaled by the device's percentage:
                    // rate-on 200 with a rate-off entry of 80 gives 160. A missing rate-off entry
                    // counts as 100, making rate-off equal rate-on.
                    epdResult.Hp10RateOffAlarm = epdResult.Hp10RateOnAlarm * (rsp1.Thresholds.FirstOrDefault(m => m.Id == MeasurandType.Hp10)?.Value ?? 100) / 100.0;
                    epdResult.Hp10RateOffWarning = epdResult.Hp10RateOnWarning * (rsp1.Thresholds.FirstOrDefault(m => m.Id == MeasurandType.Hp10)?.Value ?? 100) / 100.0;

                    epdResult.Hp07DoseAlarm = rsp2.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.DoseAlarm)?.Value ?? 0;
                    epdResult.Hp07RateOnAlarm = rsp2.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.RateAlarm)?.Value ?? 0;
                    epdResult.Hp07RateOnWarning = rsp2.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.RateWarning)?.Value ?? 0;
                    epdResult.Hp07RateOffAlarm = epdResult.Hp07RateOnAlarm * (rsp1.Thresholds.FirstOrDefault(m => m.Id == MeasurandType.Hp07)?.Value ?? 100) / 100.0;
                    epdResult.Hp07RateOffWarning = epdResult.Hp07RateOnWarning.Value * (rsp1.Thresholds.FirstOrDefault(m => m.Id == MeasurandType.Hp07)?.Value ?? 100) / 100.0;
                }
                else if (result is NeutronEpdResult neutronEpdResult)
                {
                    // AlarmThreshold for HpG, Rate-off, AlarmThreshold for HpN, AlarmThreshold for Hp10HpG
                    var rsp3 = (ReadAlarmThresholdsByTypeResponse)responses[3];

                    // Gamma thresholds come from index 0 and neutron thresholds from index 2, each
                    // missing value defaulting to 0.
                    neutronEpdResult.HpGDoseAlarm = rsp0.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.DoseAlarm)?.Value ?? 0;
                    neutronEpdResult.HpGRateOnAlarm = rsp0.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.RateAlarm)?.Value ?? 0;
                    neutronEpdResult.HpGRateOnWarning = rsp0.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.RateWarning)?.Value ?? 0;
                    // Rate-off percentages are bytes; each measurand's is looked up once and
                    // applied to both its alarm and warning.
                    byte rsp1hpg = rsp1.Thresholds.FirstOrDefault(m => m.Id == MeasurandType.Hp10G)?.Value ?? 100;
                    neutronEpdResult.HpGRateOffAlarm = neutronEpdResult.HpGRateOnAlarm * rsp1hpg / 100.0;
                    neutronEpdResult.HpGRateOffWarning = neutronEpdResult.HpGRateOnWarning * rsp1hpg / 100.0;

                    neutronEpdResult.HpNDoseAlarm = rsp2.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.DoseAlarm)?.Value ?? 0;
                    neutronEpdResult.HpNRateOnAlarm = rsp2.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.RateAlarm)?.Value ?? 0;
                    neutronEpdResult.HpNRateOnWarning = rsp2.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.RateWarning)?.Value ?? 0;
                    byte rsp1hpn = rsp1.Thresholds.FirstOrDefault(m => m.Id == MeasurandType.Hp10N)?.Value ?? 100;
                    neutronEpdResult.HpNRateOffAlarm = neutronEpdResult.HpNRateOnAlarm * rsp1hpn / 100.0;
                    neutronEpdResult.HpNRateOffWarning = neutronEpdResult.HpNRateOnWarning * rsp1hpn / 100.0;

                    // Combined gamma-plus-neutron thresholds come from the fourth reply, which was
                    // requested for Hp10, and use the Hp10 rate-off entry.
                    neutronEpdResult.HpGPlusNDoseAlarm = rsp3.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.DoseAlarm)?.Value ?? 0;
                    neutronEpdResult.HpGPlusNRateOnAlarm = rsp3.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.RateAlarm)?.Value ?? 0;
                    neutronEpdResult.HpGPlusNRateOnWarning = rsp3.Thresholds.FirstOrDefault(m => m.Id == ThresholdType.RateWarning)?.Value ?? 0;
                    byte rsp1hpgn = rsp1.Thresholds.FirstOrDefault(m => m.Id == MeasurandType.Hp10)?.Value ?? 100;
                    neutronEpdResult.HpGPlusNRateOffAlarm = neutronEpdResult.HpGPlusNRateOnAlarm * rsp1hpgn / 100.0;
                    neutronEpdResult.HpGPlusNRateOffWarning = neutronEpdResult.HpGPlusNRateOnWarning * rsp1hpgn / 100.0;
                }
                else
                {
                    throw new InvalidOperationException($"Unknown EpdResult type {result.GetType().Name} when handling TruDose alarm responses");
                }
            }
            else
            {
                // Mk2 reads dose thresholds and rate thresholds in one batch, paired positionally
                // with the two response types and callbacks below.
                var commands = new[]
                {
                    new Command(Mk2.CommandId.Read_AlarmDoseThreshold, null),
                    new Command(Mk2.CommandId.Read_AlarmRateThreshold, null)
                };

                await epdDevice.SendCommands<Mk2ReadAlarmThresholdResponse, Mk2ReadRateOffThresholdsResponse>(commands, token, readThresholdsResponse =>
                {
                    if (result is EpdResult epdResult)
                    {
                        // Dose thresholds are raw values divided by 64. Hp10DoseAlarm takes the
                        // device's Hp10DoseWarning field; on neutron results that field feeds HpG,
                        // while Hp10DoseAlarm feeds the combined alarm.
                        epdResult.Hp07DoseAlarm = (float)readThresholdsResponse.Hp07DoseAlarm / 64;
                        epdResult.Hp10DoseAlarm = (float)readThresholdsResponse.Hp10DoseWarning / 64;
                    }
                    else if (result is NeutronEpdResult neutronEpdResult)
                    {
                        neutronEpdResult.HpNDoseAlarm = (float)readThresholdsResponse.Hp07DoseAlarm / 64;
                        neutronEpdResult.HpGDoseAlarm = (float)readThresholdsResponse.Hp10DoseWarning / 64;
                        neutronEpdResult.HpGPlusNDoseAlarm = (float)readThresholdsResponse.Hp10DoseAlarm / 64;
                    }
                    else
                    {
                        throw new InvalidOperationException($"Unknown EpdResult type {result.GetType().Name} when handling Mk2 read threshold responses");
                    }
                },
                rateOffResponse =>
                {
                    if (result is EpdResult epdResult)
                    {
                        // Rate thresholds are copied without scaling; Mk2 provides no Hp07 warning
                        // levels, so those fields are not written.
                        epdResult.Hp07RateOffAlarm = rateOffResponse.Hp07RateOffAlarm;
                        epdResult.Hp07RateOnAlarm = rateOffResponse.Hp07RateOnAlarm;
                        epdResult.Hp10RateOnAlarm = rateOffResponse.Hp10RateOnAlarm;
                        epdResult.Hp10RateOffAlarm = rateOffResponse.Hp10RateOffAlarm;
                        epdResult.Hp10RateOnWarning = rateOffResponse.Hp10RateOnWarning;
                        epdResult.Hp10RateOffWarning = rateOffResponse.Hp10RateOffWarning;
                    }
                    else if (result is NeutronEpdResult neutronEpdResult)
                    {
                        neutronEpdResult.HpNRateOffAlarm = rateOffResponse.Hp07RateOffAlarm;
                        neutronEpdResult.HpNRateOnAlarm = rateOffResponse.Hp07RateOnAlarm;
                        neutronEpdResult.HpGRateOnAlarm = rateOffResponse.Hp10RateOnAlarm;
                        neutronEpdResult.HpGRateOffAlarm = rateOffResponse.Hp10RateOffAlarm;
                        neutronEpdResult.HpGRateOnWarning = rateOffResponse.Hp10RateOnWarning;
                        neutronEpdResult.HpGRateOffWarning = rateOffResponse.Hp10RateOffWarning;
                    }
                    else
                    {
                        throw new InvalidOperationException($"Unknown EpdResult type {result.GetType().Name} when handling Mk2 Rate-off responses");
                    }
                }).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Read the EPD wearer details
        /// </summary>
        public static Task ReadWearerDetails(this EpdDevice epdDevice, CancellationToken token, BaseEpdResult result)
        {
            // Both reads are started before either is awaited; they write different fields
            // (WearerId and WearerName) of the shared result.
            var id = epdDevice.ReadWearerId(token, result);
            var name = epdDevice.ReadWearerName(token, result);
            return Task.WhenAll(id, name);
        }

        /// <summary>
        /// Reads the EPD wearer identity.
        /// </summary>
        public static Task ReadWearerId(this EpdDevice epdDevice, CancellationToken token, BaseEpdResult result)
        {
            if (IsTruDose(epdDevice))
            {
                // The primary identity comes back as raw bytes, decoded as UTF-8 with trailing NUL
                // padding removed.
                var request = new ReadWearerIdRequest() { WearerIdType = WearerIdType.PrimaryIdentity };
                return epdDevice.SendReadCommand(CommandId.WearerId, token, (ReadWearerIdResponse wearerIdResult) =>
                 {
                     result.WearerId = Encoding.UTF8.GetString(wearerIdResult.Data.ToArray()).TrimEnd('\0');
                 }, request);
            }
            else
            {
                return epdDevice.SendReadCommand(Mk2.CommandId.Read_WearerId, token, (Mk2ReadWearerIdResponse wearerIdResult) =>
                {
                    result.WearerId = wearerIdResult.WearerId;
                });
            }
        }

        /// <summary>
        /// Returns the raw wearer data bytes for TruDose; for Mk2 no command is sent and the list
        /// is empty.
        /// </summary>
        public static async Task<IEnumerable<byte>> ReadWearerData(this EpdDevice epdDevice, CancellationToken token)
        {
            var result = new List<byte>();
            if (IsTruDose(epdDevice))
            {
                await epdDevice.SendReadCommand(CommandId.WearerData, token, (ReadWearerDataResponse response) =>
                {
                    result.AddRange(response.Data);
                }).ConfigureAwait(true);
            }
            return result;
        }

        /// <summary>
        /// Validates and decodes the wearer data block: a CRC-16/X-25 over the leading bytes must
        /// equal the bytes that follow before the whole block is deserialised. Returns null for Mk2
        /// or on checksum mismatch.
        /// </summary>
        public static async Task<EpdCustomWearerData?> ReadCustomWearerData(this EpdDevice epdDevice, CancellationToken token)
        {
            EpdCustomWearerData? result = null;

            if(IsTruDose(epdDevice))
            {
                var binarySerializer = new BinarySerializer();
                var crc = CRCFactory.Instance.Create(CRCConfig.X25);

                var data = await epdDevice.ReadWearerData(token).ConfigureAwait(false);
                // The checksummed part is the first 14 bytes, made of fields of 2, 8 and 4 bytes;
                // everything after it is treated as the stored checksum.
                int size = 2 + 8 + 4;
                var checksumData = data.Take(size).ToArray();
                var checkSum = crc.ComputeHash(checksumData).Hash;
                var readCheckSum = data.Skip(size).ToArray();
                // If the block is shorter than expected, the trailing slice is empty and cannot
                // equal the two-byte CRC, so the result is null. On a match, the full array
                // including the checksum is deserialised.
                result = checkSum.SequenceEqual(readCheckSum) ? binarySerializer.Deserialize<EpdCustomWearerData>(data.ToArray()) : null;
                if (result != null)
                {
                    log.Debug(m => m("Current wearer data read from EPD: {0}", JsonConvert.SerializeObject(result)));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the EPD wearer name.
        /// </summary>
        public static Task ReadWearerName(this EpdDevice epdDevice, CancellationToken token, BaseEpdResult result)
        {
            if (IsTruDose(epdDevice))
            {
                // The name is read with the same WearerId command as the identity, selected by
                // WearerIdType.Name; surrounding whitespace is also trimmed.
                var request = new ReadWearerIdRequest() { WearerIdType = WearerIdType.Name };
                return epdDevice.SendReadCommand(CommandId.WearerId, token, (ReadWearerIdResponse wearerIdResult) =>
                {
                    result.WearerName = Encoding.UTF8.GetString(wearerIdResult.Data.ToArray()).TrimEnd('\0').Trim();
                }, request);
            }
            else
            {
                return epdDevice.SendReadCommand(Mk2.CommandId.Read_WearerName, token, (Mk2ReadWearerNameResponse wearerIdResult) =>
                {
                    // Mk2 names are decoded as UTF-8 and whitespace-trimmed.
                    result.WearerName = Encoding.UTF8.GetString(wearerIdResult.Data.ToArray()).Trim();
                });
            }
        }

        /// <summary>
        /// Reads the EPD task identity.
        /// </summary>
        public static Task ReadTaskId(this EpdDevice epdDevice, CancellationToken token, BaseEpdResult result)
        {
            // Only TruDose reads a task identity; for Mk2 the task completes at once and TaskId is
            // left unchanged.
            if (IsTruDose(epdDevice))
            {
                var request = new ReadTaskIdRequest() { TaskIdType = TaskIdType.PrimaryIdentity };
                return epdDevice.SendReadCommand(CommandId.TaskId, token, (ReadTaskIdResponse taskIdResult) =>
                {
                    result.TaskId = Encoding.UTF8.GetString(taskIdResult.Data.ToArray()).TrimEnd('\0');
                }, request);
            }
            else
            {
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Finds the counter of the given type in both lists, treating an absent entry as 0, and
        /// returns the wrapped difference as an int.
        /// </summary>
        private static int GetActualCounts(List<CounterValue> counts, List<CounterValue> baselines, CounterType counterType)
        {
            var baseCounts = baselines.FirstOrDefault(m => m.Id == counterType)?.Value ?? 0;
            var currentCounts = counts.FirstOrDefault(m => m.Id == counterType)?.Value ?? 0;
            uint actualCounts = GetActualCounts(baseCounts, currentCounts);
            return (int)actualCounts;
        }

        private static uint GetActualCounts(uint baseCounts, uint currentCounts)
        {
            // Normal case: base 100 and current 250 give 150. If the counter has wrapped, the
            // result is uint.MaxValue - base + current: base 4294967290 and current 5 give 10.
            // Equal values give 0.
            uint actualCounts = currentCounts < baseCounts ? uint.MaxValue - baseCounts + currentCounts : currentCounts - baseCounts;
            return actualCounts;
        }

        /// <summary>
        /// TruDose only. An empty passphrase is rejected before anything is sent. The device
        /// returns an encrypted code, which is logged as hex and then decrypted with AES in ECB
        /// mode, using a key hashed from the passphrase. Mk2 logs an error and throws.
        /// </summary>
        public static async Task<ReadAccessCodeResponse> GetAccessCode(this EpdDevice epdDevice, CancellationToken token, TruDoseAccessLevel accessLevel, string passphrase)
        {
            var result = new ReadAccessCodeResponse();
            if (IsTruDose(epdDevice))
            {
                if (string.IsNullOrEmpty(passphrase))
                {
                    throw new DosemeterException(DosemeterExceptionMessage.PassphraseError);
                }
                var aesKey = GetHashKey(passphrase);
                await epdDevice.SendReadCommand(CommandId.AccessCode, token, (ReadAccessCodeResponse accessCodeResult) =>
                {
                    log.Info(m => m("Encrypted Access Code: {0}", BitConverter.ToString(accessCodeResult.EncryptedCode).Replace("-", "")));
                    // The EncryptedCode property of the returned object receives the decrypted
                    // bytes, together with the device's IsAlreadyGranted flag.
                    result.EncryptedCode = AesHelper.DecryptAesEcb(accessCodeResult.EncryptedCode, aesKey);
                    result.IsAlreadyGranted = accessCodeResult.IsAlreadyGranted;
                }, new ReadAccessCodeRequest() { AccessLevel = accessLevel }).ConfigureAwait(true);
            }
            else
            {
                log.Error("GetAccessCode is not supported on this device.");
                throw new DosemeterException(DosemeterExceptionMessage.UnsupportedDevice);
            }
            return result;
        }

        public static async Task<ReadBacklightPeriodResponse> ReadBacklightPeriod(this EpdDevice epdDevice, CancellationToken token)
        {
            if (!epdDevice.IsTruDose())
            {
                // TruDose only; Mk2 devices get NotSupportedException before any command is sent.
                throw new NotSupportedException($"Reading the back light period is not supported on device type {epdDevice.EpdGeneration}.");
            }

            var result = new ReadBacklightPeriodResponse();
            await epdDevice.SendReadCommand(CommandId.BacklightPeriod, token, (ReadBacklightPeriodResponse backlightPeriodResult) =>
            {
                result.Period = backlightPeriodResult.Period;
            }).ConfigureAwait(true);
            return result;
        }

        public static async Task<ReadBacklightEnableResponse> ReadBacklightEnable(this EpdDevice epdDevice, CancellationToken token)
        {
            if (!epdDevice.IsTruDose())
            {
                // TruDose only, like the backlight period read.
                throw new NotSupportedException($"Reading the back light enable status is not supported on device type {epdDevice.EpdGeneration}.");
            }

            var result = new ReadBacklightEnableResponse();
            await epdDevice.SendReadCommand(CommandId.BacklightEnable, token, (ReadBacklightEnableResponse response) =>
            {
                result.State = response.State;
            }).ConfigureAwait(false);
            return result;
        }

        public static async Task<ReadOffModeDisplayResponse> ReadOffModeDisplay(this EpdDevice epdDevice, CancellationToken token)
        {
            if (!epdDevice.IsTruDose())
            {
                // TruDose only; the response's display id and enabled flag are copied into a fresh
                // response object.
                throw new NotSupportedException($"Reading the off mode display is not supported on device type {epdDevice.EpdGeneration}.");
            }

            var result = new ReadOffModeDisplayResponse();
            await epdDevice.SendReadCommand(CommandId.OffModeDisplay, token, (ReadOffModeDisplayResponse response) =>
            {
                result.DisplayId = response.DisplayId;
                result.Enabled = response.Enabled;
            }).ConfigureAwait(false);
            return result;
        }

        public static async Task<DisplayConfig> ReadDisplayConfig(this EpdDevice epdDevice, CancellationToken token)
        {
            // The three reads run one after another; on Mk2 the first throws
            // NotSupportedException, so the others are never sent.
            var readBacklightPeriodResponse = await epdDevice.ReadBacklightPeriod(token).ConfigureAwait(false);
            var readBacklightEnableResponse = await epdDevice.ReadBacklightEnable(token).ConfigureAwait(false);
            var readOffModeDisplayResponse = await epdDevice.ReadOffModeDisplay(token).ConfigureAwait(false);
            // A raw value of exactly 1 counts as enabled for both the backlight state and the
            // off-mode display flag.
            var result = new DisplayConfig
            {
                BackLightPeriod = readBacklightPeriodResponse.Period,
                BackLightEnabled = readBacklightEnableResponse.State == 1,
                OffModeDisplayId = readOffModeDisplayResponse.DisplayId,
                OffModeDisplayEnabled = readOffModeDisplayResponse.Enabled == 1
            };
            return result;
        }

        public static async Task<Mk2A2Config> ReadMk2A2Config(this EpdDevice epdDevice, CancellationToken token)
        {
            // Mk2 only; TruDose devices get NotSupportedException.
            if (!epdDevice.IsMk2())
            {
                throw new NotSupportedException($"Reading the A2 config is not supported on device type {epdDevice.EpdGeneration}.");
            }

            var result = new Mk2A2Config();
            await epdDevice.SendReadCommand<ReadA2ConfigResponse>(Mk2.CommandId.ReadA2Config, token, configResponse =>
            {
                result = configResponse.Config;
            }).ConfigureAwait(false);
            return result;
        }

        public static int ConvertTruDoseVersionToInt(TruDose.Version version)
        {
            // Version numbers are represented as a 'decimal' value
            // The first decimal place represents the major version, 2 the minor, and 4 the revision
            // So 1.2.3 would be represented as: 10203
            if (version.Major >= 100 || version.Minor >= 100 || version.Revision >= 100)
            {
                log.Warn(m => m("TruDose version {0}.{1}.{2} exceeds expected range. Converted value may be incorrect.", version.Major, version.Minor, version.Revision));
            }

            // Example: 1.2.3 gives 10000 + 200 + 3 = 10203. A component of 100 or more spills into
            // the next slot: 1.100.0 gives 20000, the same as 2.0.0, which is why the warning
            // above is logged.
            return (version.Major * 10000) + (version.Minor * 100) + version.Revision;
        }

        /// <summary>
        /// Returns the 32-byte SHA-256 digest of the UTF-8 bytes of the string, used as the AES
        /// key; null or empty input gives an empty array.
        /// </summary>
        private static byte[] GetHashKey(string str)
        {
            var result = new byte[0];
            if (!string.IsNullOrEmpty(str))
            {
                var buffer = Encoding.UTF8.GetBytes(str);
                result = SHA256.Create().ComputeHash(buffer);
            }
            return result;
        }

    }
}
