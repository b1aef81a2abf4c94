/*
 * Decodes the measurement payload that StatusMessage selects when DataType is MeasurementData,
 * reading each field in FieldOrder sequence.
 */
using BinarySerialization;
using Sylenix.ElectronicDosemeter.RadFlash.Interfaces;

namespace Sylenix.ElectronicDosemeter.RadFlash.Internal;

public class MeasurementFrame : IRadFlashFrame
{
	/// <summary>
	/// One byte of RadFlashAlarms bits; several can be set at once, e.g. 0x05 is dose alarm 1 plus
	/// dose-rate alarm 1.
	/// </summary>
	[FieldOrder( 1 )]
	public RadFlashAlarms Alarms { get; set; }

	[FieldOrder( 2 )]
	public float Hp10DoseSv { get; set; }

	[FieldOrder( 3 )]
	public uint DoseTimeSeconds { get; set; }

	[FieldOrder( 4 )]
	public float Hp10DoseRateSvh { get; set; }

	[FieldOrder( 5 )]
	public byte Hp10DoseRateStatisticsPercent { get; set; }

	[FieldOrder( 6 )]
	public byte BatteryPercent { get; set; }

	[FieldOrder( 7 )]
	public byte Reserved1 { get; set; }

	[FieldOrder( 8 )]
	public byte Reserved2 { get; set; }
}
