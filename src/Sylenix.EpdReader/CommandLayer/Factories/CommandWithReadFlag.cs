using System.IO;
using BinarySerialization;
using Sylenix.EpdReader.Framing;
using Sylenix.EpdReader.SessionLayer;

namespace Sylenix.EpdReader.CommandLayer.Factories
{
    /// <summary>
    /// The command id on the wire and the key the payload type is chosen by. A TruDose id is two
    /// bytes with bit 15 set on reads; a Mk2 id is one byte. Whether the command is a response comes
    /// from the enclosing session's control byte, and the generation from the enclosing frame: a
    /// short-address frame carries TruDose commands, a full-address frame Mk2 ones.
    /// </summary>
    public class CommandWithReadFlag : IBinarySerializable
    {
        public const ushort READ_FLAG_MASK = 0x8000;

        public CommandWithReadFlag()
        {
        }

        public CommandWithReadFlag(TruDose.CommandId commandId, bool isReadRequest, bool isResponse)
        {
            CommandId = commandId;
            IsReadRequest = isReadRequest;
            IsResponse = isResponse;
            EpdType = EpdGeneration.TruDose;
        }

        public CommandWithReadFlag(Mk2.CommandId commandId, bool isResponse)
        {
            Mk2CommandId = commandId;
            IsResponse = isResponse;
            EpdType = EpdGeneration.Mk2;
        }

        [Ignore] public TruDose.CommandId? CommandId { get; set; }

        [Ignore] public Mk2.CommandId? Mk2CommandId { get; set; }

        [Ignore] public bool IsReadRequest { get; set; }

        [Ignore] public bool IsResponse { get; set; }

        [Ignore] public EpdGeneration EpdType { get; set; }

        public void Serialize(Stream stream, Endianness endianness, BinarySerializationContext serializationContext)
        {
            if (CommandId.HasValue)
            {
                var id = (ushort)((ushort)CommandId.Value | (IsReadRequest ? READ_FLAG_MASK : 0));
                stream.WriteByte((byte)id);
                stream.WriteByte((byte)(id >> 8));
            }
            else
            {
                stream.WriteByte((byte)Mk2CommandId.GetValueOrDefault());
            }
        }

        public void Deserialize(Stream stream, Endianness endianness, BinarySerializationContext serializationContext)
        {
            for (var context = serializationContext; context != null; context = context.ParentContext)
            {
                if (context.ParentValue is Session session && session.Control != null)
                {
                    IsResponse = session.Control.IsResponse;
                }
                else if (context.ParentValue is Frame frame)
                {
                    EpdType = frame.IsShortAddress ? EpdGeneration.TruDose : EpdGeneration.Mk2;
                }
            }

            var low = stream.ReadByte();
            if (low == -1) throw new EndOfStreamException();

            if (EpdType == EpdGeneration.TruDose)
            {
                var high = stream.ReadByte();
                if (high == -1) throw new EndOfStreamException();
                var id = (ushort)(low | (high << 8));
                IsReadRequest = (id & READ_FLAG_MASK) == READ_FLAG_MASK;
                CommandId = (TruDose.CommandId)(id & ~READ_FLAG_MASK);
            }
            else
            {
                Mk2CommandId = (Mk2.CommandId)low;
            }
        }

        public override string ToString() =>
            CommandId.HasValue ? (IsReadRequest ? $"Read {CommandId.Value}" : CommandId.Value.ToString()) : Mk2CommandId?.ToString();
    }
}
