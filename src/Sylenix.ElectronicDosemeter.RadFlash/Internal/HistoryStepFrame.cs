/*
 * Lays out the history-step settings payload that SettingsMessage selects for HistoryStep,
 * serialised in FieldOrder sequence.
 */
using BinarySerialization;
using Sylenix.ElectronicDosemeter.RadFlash.Interfaces;

namespace Sylenix.ElectronicDosemeter.RadFlash.Internal;

public class HistoryStepFrame : IRadFlashSettingsFrame
{
	[FieldOrder( 1 )]
	public ushort HistoryStep { get; set; }

	[FieldOrder( 2 )]
	public HistoryType HistoryType { get; set; }

	/// <summary>
	/// FieldOrder jumps from 2 to 4; only relative order counts, so no byte is added for the gap.
	/// </summary>
	[FieldOrder( 4 )]
	public byte Reserved2 { get; set; }

	[FieldOrder( 5 )]
	public ushort FastHistoryStep { get; set; }

	[FieldOrder( 6 )]
	public ushort Reserved3 { get; set; }

	[FieldOrder( 7 )]
	public float FastDoseRateThreshold { get; set; }

	[FieldOrder( 8 )]
	public float Reserved5 { get; set; }
}
