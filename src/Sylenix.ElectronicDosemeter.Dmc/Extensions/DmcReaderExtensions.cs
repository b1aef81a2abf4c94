/*
 * Wraps a DmcDevice's reader with request helpers. Every overload builds or receives a DmcRequest
 * and passes it to the single async SendRequest that takes a timeout and a request. That core
 * method can validate the device's DMC type and protocol. It then serializes the request into a
 * command frame, sends it through the device's reader, and turns a null reply into a
 * DosemeterException. Overloads without a timeout use a one-second default. The generic overloads
 * pick the function request id from the expected response type and cast the reply's function data
 * to it, while ReadStatus sends a status request and returns only the status part.
 */
using Sylenix.ElectronicDosemeter.Dmc.DmcRequests;
using Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;
using Sylenix.ElectronicDosemeter.Dmc.Responses;
using Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;
using Sylenix.ElectronicDosemeter.Dmc.Serialization;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Sylenix.ElectronicDosemeter.Dmc.Extensions;

internal static class DmcReaderExtensions
{
    /// <summary>
    /// Resolved through LogHelper on each access rather than cached in a field.
    /// </summary>
    private static ILogger log
    {
        get { return LogHelper.GetLogger(typeof(DmcReaderExtensions)); }
    }
    /// <summary>
    /// Used by every overload here that takes no timeout, giving one second per request.
    /// </summary>
    public static readonly TimeSpan DEFAULT_REQUEST_TIMEOUT = TimeSpan.FromMilliseconds(1000);

    /// <summary>
    /// Used here to serialize requests and responses into log messages, with StringEnumConverter
    /// writing enums by name.
    /// </summary>
    public static readonly JsonSerializerSettings JSON_SETTINGS = new JsonSerializerSettings
    {
        Converters = new List<JsonConverter> { new StringEnumConverter() }
    };

    public static async Task<DmcResponse> SendRequest(
        this DmcDevice device,
        TimeSpan timeout,
        DmcRequest request,
        CancellationToken token,
        bool validateDmcTypeAndProtocol = true)
    {
        log.Debug(m => m("Sending request {0}/{1} to device {2}", request.Command, request?.Function?.DmcFunctionId, device.SerialNumber));
        log.Trace(m => m("Sending request {0} to {1}", JsonConvert.SerializeObject(request, JSON_SETTINGS), device.SerialNumber));
        
        // Runs before anything is sent; passing false skips the check.
        if (validateDmcTypeAndProtocol)
        {
            device.ValidateDmcTypeAndProtocol();
        }

        var commandFrame = FrameSerializer.CreateCommandFrame(request);
        var response = await device.dmcReader
            .SendCommand(commandFrame, timeout, token, true)
            .ConfigureAwait(false);

        // A null reply is logged with the full serialized request and raised as a
        // DosemeterException, so callers never get null from this method.
        if (response == null)
        {
            log.Error(m => m("Error sending command: {0}", JsonConvert.SerializeObject(request, JSON_SETTINGS)));
            throw new DosemeterException(DosemeterExceptionMessage.OPERATION_FAILED);
        }

        log.Debug(m => m("Received valid response for request {0} from {1}", request?.Function?.DmcFunctionId, device.SerialNumber));
        log.Trace(m => m("Received response {0} from {1}", JsonConvert.SerializeObject(response, JSON_SETTINGS), device.SerialNumber));

        return response;
    }

    public static Task<DmcResponse> SendRequest(
        this DmcDevice device,
        DmcRequest request,
        CancellationToken token)
    {
        return device.SendRequest(DEFAULT_REQUEST_TIMEOUT, request, token);
    }

    /// <summary>
    /// The response is discarded, but a failed send still faults the returned task.
    /// </summary>
    public static Task SendRequest(
        this DmcDevice device,
        DmcFunctionRequestId requestId,
        CancellationToken token)
    {
        return device.SendRequest(requestId, null, token);
    }

    public static Task SendRequest(
        this DmcDevice device,
        DmcFunctionRequestId requestId,
        DmcFunctionRequestData dmcFunctionRequestData,
        CancellationToken token)
    {
        return device.SendRequest(DEFAULT_REQUEST_TIMEOUT, requestId, dmcFunctionRequestData, token);
    }

    public static Task SendRequest(
        this DmcDevice device,
        TimeSpan timeout,
        DmcFunctionRequestId requestId,
        DmcFunctionRequestData dmcFunctionRequestData,
        CancellationToken token)

    {
        // Builds a FunctionRequest command addressed to the device's own serial number; the
        // request data may be null, as the overload above passes it.
        return device.SendRequest(timeout, new DmcRequest
        {
            PayloadType = DmcPayloadType.Command,
            SerialNumber = device.SerialNumber,
            Command = DmcCommand.FunctionRequest,
            Function = new DmcFunctionRequest(requestId)
            {
                DmcFunctionRequestData = dmcFunctionRequestData
            }
        }, token);
    }

    public static Task<T> SendRequest<T>(
        this DmcDevice device,
        CancellationToken token)
        where T : DmcFunctionResponseData
    {
        return device.SendRequest<T>(null, token);
    }

    public static Task<T> SendRequest<T>(
        this DmcDevice device,
        DmcFunctionRequestData dmcFunctionRequestData,
        CancellationToken token)
        where T : DmcFunctionResponseData
    {
        return device.SendRequest<T>(DEFAULT_REQUEST_TIMEOUT, dmcFunctionRequestData, token);
    }

    public static async Task<T> SendRequest<T>(
        this DmcDevice device,
        TimeSpan timeout,
        DmcFunctionRequestData dmcFunctionRequestData,
        CancellationToken token)
        where T : DmcFunctionResponseData
    {
        // The request id comes from the expected response type, so T alone decides which function
        // is asked for.
        var requestId = DmcFunctionResponseFactory.GetDmcFunctionRequestIdFromType(typeof(T));

        var request = new DmcRequest
        {
            PayloadType = DmcPayloadType.Command,
            SerialNumber = device.SerialNumber,
            Command = DmcCommand.FunctionRequest,
            Function = new DmcFunctionRequest(requestId)
            {
                DmcFunctionRequestData = dmcFunctionRequestData
            }
        };

        var response = await device.SendRequest(timeout, request, token)
            .ConfigureAwait(false);
        // If the reply carries function data of another type, this cast throws
        // InvalidCastException.
        return (T)response.DmcFunctionResponse.DmcFunctionResponseData;
    }

    public static Task<DmcStatusResponse> ReadStatus(this DmcDevice device, CancellationToken token)
    {
        return device.ReadStatus(DEFAULT_REQUEST_TIMEOUT, token);
    }

    public static async Task<DmcStatusResponse> ReadStatus(this DmcDevice device, TimeSpan timeout, CancellationToken token)
    {
        var response = await device.SendRequest(timeout, new DmcRequest
        {
            PayloadType = DmcPayloadType.Command,
            SerialNumber = device.SerialNumber,
            Command = DmcCommand.StatusRequest,
        }, token)
        .ConfigureAwait(false);
        // Only the status section is returned; it is null when the response has none.
        var dmcStatusResponse = response?.DmcStatusResponse;
        return dmcStatusResponse;
    }
}
