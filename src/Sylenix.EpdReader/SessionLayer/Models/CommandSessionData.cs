/*
 * Payload of Data control messages: one length byte followed by the commands.
 */
using System.Collections.Generic;
using BinarySerialization;
using Sylenix.EpdReader.CommandLayer;

namespace Sylenix.EpdReader.SessionLayer.Models
{
    public class CommandSessionData : SessionData
    {
        public CommandSessionData()
        {
            CommandList = new List<Command>();
        }

        public CommandSessionData(params Command[] commands)
        {
            CommandList = new List<Command>(commands);
        }

        [FieldOrder(0)]
        public byte Length { get; set; }
        
        /// <summary>
        /// FieldLength binds the list to Length as a byte count, which the serializer fills on
        /// write and uses as the read limit, so the serialized list must fit in 255 bytes.
        /// </summary>
        [FieldOrder(1)]
        [FieldLength(nameof(Length))]
        public List<Command> CommandList { get; set; }

        public override string ToString()
        {
            return string.Join(", ", CommandList);
        }
    }
}
