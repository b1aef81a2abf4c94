/*
 * Defines the receiver states None, Waiting, Connected and Faulted; each member's Display
 * attribute names, via nameof, a LocalizedText resource key that holds its displayed text.
 */
using Sylenix.CS.Attributes;
using Sylenix.Telemetry;
using BraviTra.Telemetry.Resources;

namespace BraviTra.Telemetry
{
	public enum TelemetryReceiverStatus
	{
		[Display(nameof(LocalizedText.TelemetryReceiverStatus_None), typeof(LocalizedText))]
		None,
		[Display(nameof(LocalizedText.TelemetryReceiverStatus_Waiting), typeof(LocalizedText))]
		Waiting,
		[Display(nameof(LocalizedText.TelemetryReceiverStatus_Connected), typeof(LocalizedText))]
		Connected,
		[Display(nameof(LocalizedText.TelemetryReceiverStatus_Faulted), typeof(LocalizedText))]
		Faulted
	}
}
