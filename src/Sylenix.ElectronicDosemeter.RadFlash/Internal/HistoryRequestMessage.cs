/*
 * Lays out a history query: CRC8, RequestType, count, time range and event filter, all written on
 * every serialisation.
 */
using BinarySerialization;

namespace Sylenix.ElectronicDosemeter.RadFlash.Internal;

internal sealed class HistoryRequestMessage : RadFlashMessage
{
	[FieldOrder( 1 )]
	public RequestType RequestType { get; set; }

	[FieldOrder( 2 )]
	public ushort EventCount { get; set; }

	[FieldOrder( 3 )]
	public uint TimeFrom { get; set; }

	[FieldOrder( 4 )]
	public uint TimeTo { get; set; }

	[FieldOrder( 5 )]
	public HistoryEventCode FilterByCode { get; set; }
}
