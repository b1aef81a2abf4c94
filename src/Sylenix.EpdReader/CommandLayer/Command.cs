using BinarySerialization;
using Sylenix.EpdReader.CommandLayer.Factories;

namespace Sylenix.EpdReader.CommandLayer
{
    /// <summary>
    /// The payload of a command. Types that know the largest response they can receive override
    /// GetMaxLength, and the batch sizing uses that instead of serializing an empty instance.
    /// </summary>
    public class CommandData
    {
        public virtual int? GetMaxLength() => null;
    }

    /// <summary>
    /// One command in a command session: the id (with its read flag), then the payload the id and
    /// direction select. The string form is the id alone, so a response reads the same as its
    /// request.
    /// </summary>
    public class Command
    {
        public Command()
        {
        }

        public Command(TruDose.CommandId commandId, CommandData commandData = null, bool isReadRequest = false)
        {
            CommandId = new CommandWithReadFlag(commandId, isReadRequest, false);
            Data = commandData;
        }

        public Command(Mk2.CommandId commandId, CommandData commandData = null)
        {
            CommandId = new CommandWithReadFlag(commandId, false);
            Data = commandData;
        }

        [FieldOrder(0)]
        public CommandWithReadFlag CommandId { get; set; }

        [FieldOrder(1)]
        [SubtypeFactory(nameof(CommandId), typeof(CommandSubtypeFactory))]
        public CommandData Data { get; set; }

        public override string ToString() => CommandId?.ToString();
    }
}
