/*
 * Builds the outer request frame: payload type, sequence, serial number bytes, command, frame
 * length and reader id, followed by the serialized function request when one is set.
 */
using System.IO;
using System.Linq;
using Sylenix.CS.Universal.Converters;
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;
using Sylenix.ElectronicDosemeter.Dmc.Serialization;

namespace Sylenix.ElectronicDosemeter.Dmc.DmcRequests;

internal class DmcRequest : DmcPayload, IDmcSerializable
{
    private const byte MIN_FRAME_LENGTH = 13;

    public DmcRequest()
    {
        // Each new request moves the shared static sequence on by 18, wrapping within a byte, so
        // the first request gets 0x60.
        Sequence = LastSequence = (byte)(LastSequence + 18);
    }

    public DmcFunctionRequest? Function { get; set; }

    #region IDmcSerializable implementation

    public virtual void Serialize(BinaryWriter writer)
    {
        var requestPayloadData = Function?.Serialize() ?? [];

        var frameLength = (byte)(requestPayloadData.Length + MIN_FRAME_LENGTH);

        writer.Write((byte)PayloadType);
        writer.Write(Sequence);
        writer.Write(HexConverter.FromString(SerialNumber).ToArray());
        writer.Write((byte)Command);
        writer.Write(frameLength);
        writer.Write(ReaderId);
        writer.Write(requestPayloadData);
    }

    #endregion

    #region Static members

    internal static byte LastSequence = 0x4e;

    #endregion
}
