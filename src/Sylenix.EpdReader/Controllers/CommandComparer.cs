using Sylenix.EpdReader.CommandLayer;

namespace Sylenix.EpdReader.Controllers
{
    /// <summary>
    /// Compares commands by id and read flag only, so a response equals the request it answers.
    /// </summary>
    internal class CommandComparer : IEqualityComparer<Command>
    {
        public static CommandComparer Default { get; } = new CommandComparer();

        public bool Equals(Command x, Command y) => string.Equals(x?.ToString(), y?.ToString());

        public int GetHashCode(Command obj) => obj?.ToString()?.GetHashCode() ?? 0;
    }
}
