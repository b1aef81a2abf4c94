/*
 * Lays out the date-and-time settings payload that SettingsMessage selects when Action is
 * DateAndTime, serialised in FieldOrder sequence.
 */
using BinarySerialization;
using Sylenix.ElectronicDosemeter.RadFlash.Interfaces;
using QualaNor.SensorTypes.RadFlash;

namespace Sylenix.ElectronicDosemeter.RadFlash.Internal;

public class DateTimeFrame : IRadFlashSettingsFrame
{
	[FieldOrder( 1 )]
	public uint DeviceTime { get; set; }

	[FieldOrder( 2 )]
	public RadFlashTimeZone TimeZone { get; set; }

	[FieldOrder( 3 )]
	public RadFlashDaylightSaving DaylightSaving { get; set; }

	[FieldOrder( 4 )]
	public ushort CpuCrc { get; set; }

	/// <summary>
	/// The two reserved floats add 8 bytes to the frame's length.
	/// </summary>
	[FieldOrder( 5 )]
	public float Reserved2 { get; set; }

	[FieldOrder( 6 )]
	public float Reserved3 { get; set; }
}
