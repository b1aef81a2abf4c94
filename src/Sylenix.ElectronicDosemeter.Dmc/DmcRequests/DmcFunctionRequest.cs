using System.IO;
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;
using Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;

namespace Sylenix.ElectronicDosemeter.Dmc.DmcRequests;

internal record DmcFunctionRequest(DmcFunctionRequestId DmcFunctionId) : IDmcSerializable
{
    private const byte FUNCTION_ID_PREFIX = (byte)'@';

    public DmcFunctionRequestId DmcFunctionId { get; init; } = DmcFunctionId;

    public byte FunctionIdPrefix { get; set; } = FUNCTION_ID_PREFIX;

    public DmcFunctionRequestData? DmcFunctionRequestData { get; set; }

    /// <summary>
    /// Writes the '@' prefix byte, then the function id as a big-endian ushort, then the
    /// request data only when it is present.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        writer.Write(FunctionIdPrefix);
        writer.Write((ushort)DmcFunctionId, invertEndian: true);
        DmcFunctionRequestData?.Serialize(writer);
    }
}
