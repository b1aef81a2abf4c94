/*
 * Shortcuts over the radio's SendCommandWithTimeout. Each one supplies a callback that inspects a
 * parsed response and decides whether the command counts as complete. The callback sets Completed
 * on the response it receives, and in the any-ack variant also Success, then returns a finished
 * task.
 */
using Sylenix.IO.Bluetooth.BleuIo.Constants;
using Sylenix.IO.Bluetooth.BleuIo.Internal;

namespace Sylenix.IO.Bluetooth.BleuIo.Extensions;

internal static class BlueIoRadioExtensions
{
	/// <summary>
	/// Passes null for both the timeout and the completion callback.
	/// </summary>
	public static Task SendCommand(this BleuIoRadio bleuIoRadio, string command, bool isCommandStateRequired, CancellationToken token) => bleuIoRadio.SendCommandWithTimeout(command, null, isCommandStateRequired, null, token);

	public static Task<CommandResponse> SendCommandAndWaitForEvent(this BleuIoRadio bleuIoRadio, string command, BleuIoEvent eventId, TimeSpan timeout, bool isCommandStateRequired, CancellationToken token) => bleuIoRadio.SendCommandWithTimeout(command, timeout, isCommandStateRequired, response =>
	{
		// Only an event response whose EventId matches completes; acknowledgements and other
		// events are left incomplete.
		response.Completed = response.ResponseType == ResponseType.Event && response.EventId == eventId;
		return Task.CompletedTask;
	}, token);

	public static Task<CommandResponse> SendCommandAndWaitForResponseType(this BleuIoRadio bleuIoRadio, string command, TimeSpan timeout, bool isCommandStateRequired, ResponseType responseType, CancellationToken token) => bleuIoRadio.SendCommandWithTimeout(command, timeout, isCommandStateRequired, response =>
	{
		response.Completed = response.ResponseType == responseType;
		return Task.CompletedTask;
	}, token);

	public static Task<CommandResponse> SendCommandAndWaitForAck(this BleuIoRadio bleuIoRadio, string command, TimeSpan timeout, bool isCommandStateRequired, CancellationToken token) => SendCommandAndWaitForResponseType(bleuIoRadio, command, timeout, isCommandStateRequired, ResponseType.Acknowledgement, token);

	public static Task<CommandResponse> SendCommandAndWaitForAnyAck(this BleuIoRadio bleuIoRadio, string command, TimeSpan timeout,
		bool isCommandStateRequired, CancellationToken token) =>
		bleuIoRadio.SendCommandWithTimeout(command, timeout,
			isCommandStateRequired, response =>
			{
				// Overrides the parser's Success. Any acknowledgement counts as success even when
				// it carries an error code, and any other response type sets Success to false.
				response.Completed = response.ResponseType == ResponseType.Acknowledgement;
				response.Success = response.Completed;
				return Task.CompletedTask;
			}, token);
}
