/*
 * Reads and writes the single control byte that opens a session: bit 0x80 marks a response, bit
 * 0x01 marks a set sequence on Data messages, and the rest is the ControlMessageId. The properties
 * are [Ignore]d because the custom Serialize and Deserialize handle that byte themselves.
 */
using System.IO;
using BinarySerialization;

namespace Sylenix.EpdReader.SessionLayer
{
    /// <inheritdoc cref="IBinarySerializable" />
    public class ControlMessage : IBinarySerializable
    {
        public const byte CONTROL_RESPONSE_MASK = 0x80;
        public const byte CONTROL_SEQUENCE_MASK = 0x01;

        public ControlMessage()
        {
        }

        public ControlMessage(ControlMessageId messageId, bool isResponse = false, bool isSequenceSet = false)
        {
            ControlMessageId = messageId;
            IsResponse = isResponse;
            IsSequenceSet = isSequenceSet;
        }

        [Ignore] public bool IsResponse { get; set; }

        [Ignore] public bool IsSequenceSet { get; set; }

        [Ignore] public ControlMessageId ControlMessageId { get; set; }

        public void Deserialize(Stream stream, Endianness endianness, BinarySerializationContext serializationContext)
        {
            int messageId = stream.ReadByte();
            if (messageId == -1) throw new EndOfStreamException();
            IsResponse = (messageId & CONTROL_RESPONSE_MASK) == CONTROL_RESPONSE_MASK;
            messageId &= ~CONTROL_RESPONSE_MASK;
            // A sequence is recognized only when the value, with the response bit cleared, equals
            // Data plus one; bit 0 is then cleared before the id is stored.
            IsSequenceSet = messageId == (int)ControlMessageId.Data + 1;
            if (IsSequenceSet) messageId &= ~CONTROL_SEQUENCE_MASK;
            ControlMessageId = (ControlMessageId)(byte)messageId;
        }

        public void Serialize(Stream stream, Endianness endianness, BinarySerializationContext serializationContext)
        {
            byte controlId = (byte)ControlMessageId;
            if (IsResponse)
                controlId |= CONTROL_RESPONSE_MASK;
            // The sequence bit is written only for Data messages, so IsSequenceSet on any other id
            // does not reach the wire.
            if (IsSequenceSet && ControlMessageId == ControlMessageId.Data) controlId |= CONTROL_SEQUENCE_MASK;
            stream.WriteByte(controlId);
        }
    }
}
