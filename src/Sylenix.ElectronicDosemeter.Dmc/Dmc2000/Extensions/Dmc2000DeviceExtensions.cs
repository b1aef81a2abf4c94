/*
 * Reads typed data blocks from a DMC 2000 device over its command reader. SendRequest turns a
 * function id into a 10-digit hex command, formats the request with the device serial number,
 * waits for the reply and parses it. Each Read method passes a minimum reply length to
 * SendReadRequestWithRetryPolicy. That method repeats the request under the shared
 * ReadRetryPolicy, then deserializes the hex text into a new response-data object. ReadStatus
 * builds on ReadAssignmentMeasurementsThresholds and copies out only its five status flag groups.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Policies;
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Requests;
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Responses.ResponseData;
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Serialization;
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Extensions;

internal static class Dmc2000DeviceExtensions
{
    /// <summary>
    /// Static and settable, so one policy instance is shared by every device and every read call in
    /// the process, and replacing it affects all later reads.
    /// </summary>
    public static RetryPolicy ReadRetryPolicy { get; set; } =
        new (4, TimeSpan.FromMilliseconds(250), true, BackoffType.Exponential);

    /// <summary>
    /// Per-attempt reply timeout passed to the reader; a retried read can take several of these in
    /// total.
    /// </summary>
    private static readonly TimeSpan DMC2000_REQUEST_TIMEOUT = TimeSpan.FromMilliseconds(750);

    public static async Task<Dmc2000Response?> SendRequest(this Dmc2000Device device,
                                                           Dmc2000FunctionRequestId command,
                                                           CancellationToken token,
                                                           string data = "",
                                                           bool validateDmcType = true)
    {
        // Callers can pass false to skip the device-type check.
        if (validateDmcType)
        {
            device.ValidateDmcType();
        }

        Dmc2000Response? response = null;
        // The function id is written as 10 uppercase hex digits, zero-padded; for example, a value
        // of 0x1A becomes "000000001A".
        var commandString = ((ulong)command).ToString("X10");
        var sendData = Dmc2000.Serialization.Dmc2000MessageFormatter.FormatRequest("01", commandString, device.SerialNumber, data);
        // A null reply means no response arrived within the timeout. In that case the method
        // returns null instead of throwing, so callers must handle a null result.
        var responseData = await device.dmc2000Reader.SendCommand(sendData, DMC2000_REQUEST_TIMEOUT, token)
                                   .ConfigureAwait(false);
        if (responseData != null)
        {
            response = Dmc2000MessageFormatter.ParseResponse(responseData);
        }

        return response;
    }


    /// <summary>
    /// Performs a full assignment/measurements/thresholds read, so it throws the same
    /// InvalidOperationException when the reply stays too short. Only the Measurements flag groups
    /// are kept.
    /// </summary>
    public static async Task<Dmc2000StatusData> ReadStatus(this Dmc2000Device device, CancellationToken token)
    {
        var statusMessage = await device.ReadAssignmentMeasurementsThresholds(token).ConfigureAwait(false);

        var statusData = new Dmc2000StatusData
                             {
                                 PrimaryAlarmsAndOperationalStatus = statusMessage.Measurements.PrimaryAlarmsAndOperationalStatus,
                                 AssignmentAndOperatingMode = statusMessage.Measurements.AssignmentAndOperatingMode,
                                 SecondaryAlarmsAndCalibrationStatus = statusMessage.Measurements.SecondaryAlarmsAndCalibrationStatus,
                                 SystemFaultsAndTransmissionSettings = statusMessage.Measurements.SystemFaultsAndTransmissionSettings,
                                 DetectorConfiguration = statusMessage.Measurements.DetectorConfiguration
                             };
        
        return statusData;
    }

    public static async Task<Dmc2000AssignmentMeasurementsThresholdsResponseData> ReadAssignmentMeasurementsThresholds(this Dmc2000Device device,
        CancellationToken token)
    {
        // 128 is the minimum reply length in hex characters, which is 64 bytes. Each Read method
        // sets its own minimum: 128, 308, 128 or 216.
        var statusData = await device.SendReadRequestWithRetryPolicy<Dmc2000AssignmentMeasurementsThresholdsResponseData>(
                                          Dmc2000FunctionRequestId
                                              .ReadAssignmentMeasurementsThresholds, 128,
                                          token)
                                     .ConfigureAwait(false);

        return statusData;
    }
    
    public static async Task<Dmc2000SubAreaMeasurementsData> ReadSubAreaMeasurements(this Dmc2000Device device,
        CancellationToken token)
    {
        var subAreaMeasurementsData = await device.SendReadRequestWithRetryPolicy<Dmc2000SubAreaMeasurementsData>(
                Dmc2000FunctionRequestId.ReadSubAreaMeasurements, 308,
                token)
            .ConfigureAwait(false);
        
        return subAreaMeasurementsData;
    }

    public static async Task<Dmc2000UserAreaData> ReadUserArea(this Dmc2000Device device, CancellationToken token)
    {
        var userAreaData = await device.SendReadRequestWithRetryPolicy<Dmc2000UserAreaData>(
                                           Dmc2000FunctionRequestId.ReadUserArea, 128, token)
                                       .ConfigureAwait(false);

        return userAreaData;
    }

    public static async Task<Dmc2000CalibrationData> ReadCalibrations(this Dmc2000Device device, CancellationToken token)
    {
        var calibrationData = await device.SendReadRequestWithRetryPolicy<Dmc2000CalibrationData>(
                                        Dmc2000FunctionRequestId.ReadCalibrations,
                                        216, token)
                                    .ConfigureAwait(false);

        return calibrationData;
    }

    /// <summary>
    /// The type must have a parameterless constructor and deserialize itself from a StringReader. A
    /// longer reply is accepted, and Deserialize decides how much of it is consumed.
    /// </summary>
    private static async Task<TDmc2000ResponseData> SendReadRequestWithRetryPolicy<TDmc2000ResponseData>(this
        Dmc2000Device device, Dmc2000FunctionRequestId requestId,
        Int32 expectedResponseLength,
        CancellationToken token)
        where TDmc2000ResponseData : IDmc2000ResponseData, new()
    {
        var isReadSuccessful = false;
        var dataString = String.Empty;
        // The result of ExecuteAsync is ignored. Success is instead judged from the captured flag
        // and string, which hold the outcome of the last attempt made.
        await ReadRetryPolicy.ExecuteAsync(async () =>
                              {
                                  var response = await device.SendRequest(requestId, token).ConfigureAwait(false);
                                  // A missing response or missing Data becomes an empty string, so
                                  // it counts as length 0 and fails the check.
                                  dataString = response?.Data ?? String.Empty;

                                  // This is a length check only, with no content validation; for
                                  // example, 130 characters pass when 128 are expected.
                                  isReadSuccessful = dataString.Length >= expectedResponseLength;
                                  return isReadSuccessful;
                              }
                            , token)
                             .ConfigureAwait(false);

        if (!isReadSuccessful) //we failed, throw an Exception
        {
            // Reports the length from the last attempt, for example "Expected 308 hex characters
            // of data, received 0".
            throw new InvalidOperationException($"Expected {expectedResponseLength} hex characters of data, received {dataString.Length}");
        }

        var responseData = new TDmc2000ResponseData();

        // The reader is disposed when the method returns, after Deserialize has finished with it.
        using var reader = new StringReader(dataString);
        responseData.Deserialize(reader);
        return responseData;
    }
}
