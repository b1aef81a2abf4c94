using System.IO;
using Sylenix.ElectronicDosemeter.Dmc.DmcRequests;
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;
using Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses;

/// <summary>
/// Represents the response received from the DMC device when a specific function is requested.
/// </summary>
internal class DmcFunctionResponse : IDmcDeserializable
{
    /// <summary>
    /// Gets or sets the DMC function request ID.
    /// </summary>
    public DmcFunctionRequestId DmcFunctionRequestId { get; set; }

    /// <summary>
    /// Gets or sets the DMC function response data.
    /// </summary>
    public DmcFunctionResponseData DmcFunctionResponseData { get; set; }

    protected static ILogger log => LogHelper.GetLogger<DmcFunctionResponse>();

    /// <summary>
    /// Deserializes the data in the specified BinaryReader object into a ResponseData object.
    /// </summary>
    /// <param name="data">The BinaryReader object containing the data to deserialize.</param>
    public void Deserialize(BinaryReader data)
    {
        // Get the response id. If it is 0, it is invalid - best not to try and deserialize the data.
        var responseId = data.ReadUInt16(
            true // BigEndian = true
        );
        // An unknown response ID maps to 0, which is rejected before any further bytes are
        // consumed.
        DmcFunctionRequestId = DmcFunctionResponseFactory.GetDmcFunctionRequestIdFromResponseId(responseId);

        if (DmcFunctionRequestId == 0)
        {
            log.Error(m => m("Invalid or unknown response id {0}", responseId));
            throw new DosemeterException(DosemeterExceptionMessage.InvalidResponse);
        }

        DmcFunctionResponseData = DmcFunctionResponseFactory.GetResponseDataFromId(DmcFunctionRequestId);

        // This single byte must be consumed so the response data starts at the right offset.
        data.ReadByte(); // Has 01 value - unsure why.

        // The response data type is selected by ID, and each type reads its own layout from the
        // rest of the stream.
        DmcFunctionResponseData.Deserialize(data);
    }
}
