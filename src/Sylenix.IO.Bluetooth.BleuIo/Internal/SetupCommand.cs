/*
 * A command string with an init-only ContinueOnFailure flag that defaults to false.
 */
namespace Sylenix.IO.Bluetooth.BleuIo.Internal;

internal class SetupCommand(string command)
{
	public string Command { get; } = command;

	public bool ContinueOnFailure { get; init; } = false;
}
