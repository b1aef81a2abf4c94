/*
 * Defines the connection states Unknown, Disconnected, Disconnecting, Connecting and Connected;
 * each member's Display attribute names, via nameof, a LocalizedText resource key that supplies
 * its displayed text.
 */
using Sylenix.CS.Attributes;
using Sylenix.IO.Ports.ComPort;
using BraviTra.Telemetry.Resources;

namespace BraviTra.Telemetry
{
	public enum ConnectionStatus
	{
		[Display(nameof(LocalizedText.ConnectionStatus_Unknown), typeof(LocalizedText))]
		Unknown,
		[Display(nameof(LocalizedText.ConnectionStatus_Disconnected), typeof(LocalizedText))]
		Disconnected,
		[Display(nameof(LocalizedText.ConnectionStatus_Disconnecting), typeof(LocalizedText))]
		Disconnecting,
		[Display(nameof(LocalizedText.ConnectionStatus_Connecting), typeof(LocalizedText))]
		Connecting,
		[Display(nameof(LocalizedText.ConnectionStatus_Connected), typeof(LocalizedText))]
		Connected,
	}
}
