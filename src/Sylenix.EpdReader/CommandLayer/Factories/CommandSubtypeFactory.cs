/*
 * Resolves the concrete body type for a command frame from a CommandWithReadFlag key, for use by
 * the BinarySerialization subtype mechanism. TryGetType reads the key's EpdType and sends TruDose
 * keys to the TruDose table and every other generation to the Mk2 table. Each table switches on
 * its own command id and then picks a request or response type from IsResponse. For ids that are
 * both read and written, the TruDose table also uses IsReadRequest. No state is kept between
 * calls, and an unmatched id or a null id yields false with a null type.
 */
namespace Sylenix.EpdReader.CommandLayer.Factories;

using BinarySerialization;
using Sylenix.EpdReader.CommandLayer.Mk2;
using Sylenix.EpdReader.CommandLayer.TruDose;
using System;
using CommandId = Sylenix.EpdReader.CommandLayer.Mk2.CommandId;

/// <summary>
/// Subtype factory for command headers.
/// </summary>
internal class CommandSubtypeFactory : ISubtypeFactory
{
    /// <summary>
    /// Returns no key for any value type, so this factory never supplies a key when an object is
    /// serialized; it only maps keys to types.
    /// </summary>
    public bool TryGetKey(Type valueType, out object key)
    {
        // The out parameter still has to be assigned, so callers must test the false result rather
        // than the key.
        key = null;
        return false;
    }

    /// <summary>
    /// The result is whatever the chosen generation table returns, including false for an id that
    /// table does not list.
    /// </summary>
    public bool TryGetType(object key, out Type type)
    {
        bool result = false;
        // The key must be a CommandWithReadFlag; a key of any other type throws on this cast
        // instead of returning false.
        var commandData = (CommandWithReadFlag)key;
        // Only an exact TruDose match takes this branch; any other EpdType value falls through to
        // the Mk2 table.
        if (commandData.EpdType == EpdGeneration.TruDose)
        {
            result = TryGetTruDoseType(commandData, out type);
        }
        else
        {
            result = TryGetMk2Type(commandData, out type);
        }
        return result;
    }

    /// <summary>
    /// Switches on Mk2CommandId and never consults IsReadRequest, so the direction comes from the
    /// id itself. For read ids the request body is EmptyRequest and IsResponse picks the typed
    /// response. For write ids the response is EmptyResponse and IsResponse false picks the typed
    /// request. For example, Read_Doses gives Mk2ReadDosesResponse when IsResponse is true and
    /// EmptyRequest otherwise.
    /// </summary>
    public bool TryGetMk2Type(CommandWithReadFlag command, out Type type)
    {
        // A null id cannot be matched, so the else branch sets a null type and the method returns
        // false.
        if (command.Mk2CommandId != null)
        {
            switch (command.Mk2CommandId)
            {
                case CommandId.Read_StatusId:
                    type = command.IsResponse ? typeof(Mk2ReadStatusResponse) : typeof(EmptyRequest);
                    break;
                case CommandId.Read_Config:
                    type = command.IsResponse ? typeof(Mk2ReadConfigResponse) : typeof(EmptyRequest);
                    break;
                case CommandId.Read_EpdIdentitiesId:
                    type = command.IsResponse ? typeof(Mk2ReadEpdIndentitiesResponse) : typeof(EmptyRequest);
                    break;
                case CommandId.Read_Doses:
                    type = command.IsResponse ? typeof(Mk2ReadDosesResponse) : typeof(EmptyRequest);
                    break;
                case CommandId.Read_PeakRates:
                    type = command.IsResponse ? typeof(Mk2ReadPeakRatesResponse) : typeof(EmptyRequest);
                    break;
                case CommandId.Read_Counts:
                    type = command.IsResponse ? typeof(Mk2CountsResponse) : typeof(EmptyRequest);
                    break;
                // Live and baseline count reads share one response layout, Mk2CountsResponse.
                case CommandId.Read_BaselineCounts:
                    type = command.IsResponse ? typeof(Mk2CountsResponse) : typeof(EmptyRequest);
                    break;
                case CommandId.Read_AlarmRateThreshold:
                    type = command.IsResponse ? typeof(Mk2ReadRateOffThresholdsResponse) : typeof(EmptyRequest);
                    break;
                case CommandId.Read_AlarmDoseThreshold:
                    type = command.IsResponse ? typeof(Mk2ReadAlarmThresholdResponse) : typeof(EmptyRequest);
                    break;
                // From here on, write ids pair a typed request with EmptyResponse, the reverse of
                // the read ids above.
                case CommandId.Write_Config:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(Mk2WriteConfigRequest);
                    break;
                // The dose threshold write maps to the alarm threshold request, and the rate
                // threshold write to the rate-off thresholds request, as their reads do.
                case CommandId.Write_AlarmDoseThreshold:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(Mk2WriteAlarmThresholdRequest);
                    break;
                case CommandId.Write_AlarmRateThreshold:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(Mk2WriteRateOffThresholdsRequest);
                    break;
                case CommandId.Read_WearerId:
                    type = command.IsResponse ? typeof(Mk2ReadWearerIdResponse) : typeof(EmptyRequest);
                    break;
                case CommandId.Read_WearerName:
                    type = command.IsResponse ? typeof(Mk2ReadWearerNameResponse) : typeof(EmptyRequest);
                    break;
                case CommandId.Write_ReturnForReadTime:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(Mk2WriteReturnForRead);
                    break;
                case CommandId.ReadA2Config:
                    type = command.IsResponse ? typeof(ReadA2ConfigResponse) : typeof(EmptyRequest);
                    break;
                case CommandId.WriteA2Config:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(WriteA2ConfigRequest);
                    break;
                case CommandId.Write_ScratchPad:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(Mk2WriteZoneIdsRequest);
                    break;
                // These commands carry no payload in either direction, so both sides map to the
                // empty types.
                case CommandId.Write_DeIssueEpd:
                case CommandId.Write_ClearDose:
                case CommandId.Write_ClearTotalDose:
                case CommandId.Write_ClearPeakRates:
                case CommandId.Write_BaselineCounts:
                case CommandId.Write_ClearLatchedAlarms:
                case CommandId.Write_ClearFaults:
                case CommandId.Write_EpdOn:
                case CommandId.Write_EpdOff:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(EmptyRequest);
                    break;
                case CommandId.Write_IssueEpd:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(Mk2IssueEpdRequest);
                    break;
                case CommandId.Read_ProfileDetails:
                    type = command.IsResponse ? typeof(Mk2ReadDoseProfileDetailsResponse) : typeof(EmptyRequest);
                    break;
                // The only Mk2 entry with a non-empty type on both the request and the response
                // side.
                case CommandId.Read_DoseProfile:
                    type = command.IsResponse ? typeof(Mk2ReadDoseProfileBlockResponse) : typeof(Mk2ReadDoseProfileBlockRequest);
                    break;
                // Ok and Error frames both resolve to the empty types in this table.
                case CommandId.Response_Error:
                case CommandId.Response_Ok:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(EmptyRequest);
                    break;
                // Any id not listed yields null, which the final comparison turns into false.
                default:
                    type = null;
                    break;
            }
        }
        else
        {
            type = null;
        }
        return type != null;
    }

    /// <summary>
    /// Switches on the TruDose CommandId rather than Mk2CommandId. Ids that are only read or only
    /// written choose from IsResponse alone. Ids used in both directions also test IsReadRequest,
    /// giving up to four types per id. For example, AlarmThresholdsId resolves to
    /// ReadAlarmThresholdsRequest for a read request and ReadAlarmThresholdsByTypeResponse for its
    /// response. It resolves to WriteAlarmThresholds for a write request and EmptyResponse for the
    /// write's response.
    /// </summary>
    public bool TryGetTruDoseType(CommandWithReadFlag command, out Type type)
    {
        // A null id skips the table and returns false with a null type.
        if (command.CommandId != null)
        {
            switch (command.CommandId)
            {
                // Counts and baseline counts reads share ReadCountsRequest for the request but use
                // different response types.
                case TruDose.CommandId.CountsId:
                    type = command.IsResponse ? typeof(ReadCountsResponse) : typeof(ReadCountsRequest);
                    break;
                // SetBaseline is write-only: a read-flagged key gets a null type, so the lookup
                // fails instead of falling back to another type.
                case TruDose.CommandId.SetBaseline:
                    type = command.IsReadRequest ? null : (command.IsResponse ? typeof(EmptyResponse) : typeof(EmptyRequest));
                    break;
                // The inverse of SetBaseline: only the read form resolves, and a write-flagged key
                // returns false.
                case TruDose.CommandId.BaselineCountsId:
                    type = command.IsReadRequest ? (command.IsResponse ? typeof(ReadBaselineCountsResponse) : typeof(ReadCountsRequest)) : null;
                    break;
                case TruDose.CommandId.StatusId:
                    type = command.IsResponse ? typeof(ReadStatusResponse) : typeof(EmptyRequest);
                    break;
                case TruDose.CommandId.EpdIdentitiesId:
                    type = command.IsResponse ? typeof(ReadEpdIndentitiesResponse) : typeof(EmptyRequest);
                    break;
                case TruDose.CommandId.DosesId:
                    type = command.IsResponse ? typeof(ReadDosesResponse) : typeof(ReadDosesRequest);
                    break;
                // Total doses reuse the ReadDosesRequest layout with their own response type.
                case TruDose.CommandId.TotalDosesId:
                    type = command.IsResponse ? typeof(ReadTotalDosesResponse) : typeof(ReadDosesRequest);
                    break;
                case TruDose.CommandId.PeakRatesId:
                    type = command.IsResponse ? typeof(ReadPeakRatesResponse) : typeof(ReadPeakRatesRequest);
                    break;
                case TruDose.CommandId.QualityDataId:
                    type = command.IsResponse ? typeof(ReadQualityDataResponse) : typeof(EmptyRequest);
                    break;
                case TruDose.CommandId.RateOffThresholdsId:
                    type = command.IsResponse ? typeof(ReadRateOffThresholdsResponse) : typeof(ReadRateOffThresholdsRequest);
                    break;
                case TruDose.CommandId.AlarmThresholdsId:
                    type = command.IsReadRequest ? (command.IsResponse ? typeof(ReadAlarmThresholdsByTypeResponse) : typeof(ReadAlarmThresholdsRequest)) : (command.IsResponse ? typeof(EmptyResponse) : typeof(WriteAlarmThresholds));
                    break;
                // Both ids share the same four types: a read returns ReadRealTimeClockResponse,
                // and a write sends a WriteTimestampRequest.
                case TruDose.CommandId.RealTimeClock:
                case TruDose.CommandId.ReturnForReadTime:
                    type = command.IsReadRequest ? (command.IsResponse ? typeof(ReadRealTimeClockResponse) : typeof(EmptyRequest)) : (command.IsResponse ? typeof(EmptyResponse) : typeof(WriteTimestampRequest));
                    break;
                case TruDose.CommandId.MaxStayTime:
                    type = command.IsReadRequest ? (command.IsResponse ? typeof(ReadMaxStayTimeResponse) : typeof(EmptyRequest)) : (command.IsResponse ? typeof(EmptyResponse) : typeof(WriteMaxStayTimeRequest));
                    break;
                case TruDose.CommandId.ClearDoses:
                case TruDose.CommandId.ClearTotalDoses:
                case TruDose.CommandId.ClearPeakRates:
                case TruDose.CommandId.ClearFaults:
                case TruDose.CommandId.ClearLatchedAlarms:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(EmptyRequest);
                    break;
                case TruDose.CommandId.Scratchpad:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(WriteZoneIdsRequest);
                    break;
                // EpdOnOff is write-only here, and its value travels in WriteStateValueRequest,
                // the same request type ChirpOnOff uses for its write.
                case TruDose.CommandId.EpdOnOff:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(WriteStateValueRequest);
                    break;
                case TruDose.CommandId.TestSound:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(WriteTestSoundRequest);
                    break;
                // Unlike EpdOnOff, ChirpOnOff also has a read form, selected by IsReadRequest,
                // that returns ReadChirpStatusResponse.
                case TruDose.CommandId.ChirpOnOff:
                    type =
                        command.IsReadRequest ? (command.IsResponse ? typeof(ReadChirpStatusResponse) : typeof(ReadChirpStatusRequest)) :
                        (command.IsResponse ? typeof(EmptyResponse) : typeof(WriteStateValueRequest));
                    break;
                case TruDose.CommandId.TelemetryEnable:
                    type = command.IsReadRequest ? (command.IsResponse ? typeof(ReadTelemetryStateResponse) : typeof(ReadTelemetryStateRequest)) : (command.IsResponse ? typeof(EmptyResponse) : typeof(WriteTelemetryStateRequest));
                    break;
                case TruDose.CommandId.ProtectedSession:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(WriteProtectedSessionRequest);
                    break;
                case TruDose.CommandId.WearerId:
                    type = command.IsReadRequest ? (command.IsResponse ? typeof(ReadWearerIdResponse) : typeof(ReadWearerIdRequest)) : (command.IsResponse ? typeof(EmptyResponse) : typeof(WriteWearerIdRequest));
                    break;
                case TruDose.CommandId.WearerData:
                    type = command.IsReadRequest ? (command.IsResponse ? typeof(ReadWearerDataResponse) : typeof(EmptyRequest)) : (command.IsResponse ? typeof(EmptyResponse) : typeof(WriteWearerDataRequest));
                    break;
                case TruDose.CommandId.TaskId:
                    type = command.IsReadRequest ? (command.IsResponse ? typeof(ReadTaskIdResponse) : typeof(ReadTaskIdRequest)) : (command.IsResponse ? typeof(EmptyResponse) : typeof(WriteTaskIdRequest));
                    break;
                // Issue and de-issue carry no payload in this table, unlike the Mk2
                // Write_IssueEpd, which sends a Mk2IssueEpdRequest.
                case TruDose.CommandId.IssueEPD:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(EmptyRequest);
                    break;
                case TruDose.CommandId.DeissueEPD:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(EmptyRequest);
                    break;
                case TruDose.CommandId.DoseProfileConfig:
                    type = command.IsResponse ? typeof(ReadDoseProfileConfigResponse) : typeof(EmptyRequest);
                    break;
                case TruDose.CommandId.DoseProfileStartIndex:
                    type = command.IsResponse ? typeof(ReadDoseProfileStartIndexResponse) : typeof(ReadDoseProfileStartIndexRequest);
                    break;
                case TruDose.CommandId.DoseProfileByIndex:
                    type = command.IsResponse ? typeof(ReadDoseProfileByIndexResponse) : typeof(ReadDoseProfileByIndexRequest);
                    break;
                case TruDose.CommandId.CalibrationDueDate:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(WriteCalibrationDueDateRequest);
                    break;
                case TruDose.CommandId.AccessLevel:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(WriteAccessLevelRequest);
                    break;
                // AccessCode is read with a typed request and response, while AccessLevel above is
                // written and only acknowledged with EmptyResponse.
                case TruDose.CommandId.AccessCode:
                    type = command.IsResponse ? typeof(ReadAccessCodeResponse) : typeof(ReadAccessCodeRequest);
                    break;
                case TruDose.CommandId.BacklightEnable:
                    type = command.IsReadRequest ? (command.IsResponse ? typeof(ReadBacklightEnableResponse) : typeof(EmptyRequest)) : (command.IsResponse ? typeof(EmptyResponse) : typeof(WriteBacklightEnableRequest));
                    break;
                case TruDose.CommandId.TriggerBacklight:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(EmptyRequest);
                    break;
                case TruDose.CommandId.BacklightPeriod:
                    type = command.IsReadRequest ? (command.IsResponse ? typeof(ReadBacklightPeriodResponse) : typeof(EmptyRequest)) : (command.IsResponse ? typeof(EmptyResponse) : typeof(WriteBacklightPeriodRequest));
                    break;
                case TruDose.CommandId.OffModeDisplay:
                    type = command.IsReadRequest ? (command.IsResponse ? typeof(ReadOffModeDisplayResponse) : typeof(EmptyRequest)) : (command.IsResponse ? typeof(EmptyResponse) : typeof(WriteOffModeDisplayRequest));
                    break;
                case TruDose.CommandId.GraphicData:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(WriteGraphicDataRequest);
                    break;
                case TruDose.CommandId.GraphicSize:
                    type = command.IsResponse ? typeof(EmptyResponse) : typeof(WriteGraphicSizeRequest);
                    break;
                // Every one of these error ids resolves to ErrorResponse when the frame is a
                // response; the request side is the empty type.
                case TruDose.CommandId.UnknownCmd:
                case TruDose.CommandId.ParamOutOfRange:
                case TruDose.CommandId.InsufficientPriv:
                case TruDose.CommandId.FunctionFail:
                case TruDose.CommandId.InvalidOp:
                case TruDose.CommandId.ParseError:
                case TruDose.CommandId.IncompleteCommand:
                case TruDose.CommandId.UnknownError:
                case TruDose.CommandId.CommitError:
                case TruDose.CommandId.InsuffientTxBuffer:
                case TruDose.CommandId.BadStoreData:
                case TruDose.CommandId.Busy:
                    type = command.IsResponse ? typeof(ErrorResponse) : typeof(EmptyRequest);
                    break;
                // Unlisted ids give null, and the method returns false.
                default:
                    type = null;
                    break;
            }
        }
        else
        {
            type = null;
        }

        return type != null;
    }
}
