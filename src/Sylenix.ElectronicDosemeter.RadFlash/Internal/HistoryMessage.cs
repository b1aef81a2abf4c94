/*
 * Decodes one history record: the inherited CRC8, then device id, event code and measurement
 * values in FieldOrder sequence.
 */
using BinarySerialization;

namespace Sylenix.ElectronicDosemeter.RadFlash.Internal;

internal sealed class HistoryMessage : RadFlashMessage
{
	[FieldOrder( 2 )]
	public HistoryEventCode EventCode { get; set; }

	[FieldOrder( 3 )]
	public byte Hp10DoseRateStatisticsPercent { get; set; }

	[FieldOrder( 4 )]
	public uint EventTime { get; set; }

	[FieldOrder( 5 )]
	public float Hp10DoseRateSvh { get; set; }

	[FieldOrder( 6 )]
	public float Hp10DoseSv { get; set; }

	[FieldOrder( 7 )]
	public uint DoseTimeSeconds { get; set; }

	/// <summary>
	/// Although declared last, FieldOrder 1 places this byte right after CRC8, because order comes
	/// from the attribute.
	/// </summary>
	[FieldOrder( 1 )]
	public byte DeviceId { get; set; } = 0x50;
}
