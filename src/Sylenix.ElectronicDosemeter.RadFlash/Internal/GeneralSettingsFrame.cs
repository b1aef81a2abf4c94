/*
 * Lays out the general settings payload that SettingsMessage selects for GeneralSettings;
 * BinarySerialization writes it as fixed-width fields in FieldOrder sequence.
 */
using BinarySerialization;
using Sylenix.ElectronicDosemeter.RadFlash.Interfaces;

namespace Sylenix.ElectronicDosemeter.RadFlash.Internal;

internal sealed class GeneralSettingsFrame : IRadFlashSettingsFrame
{
	[FieldOrder( 1 )]
	public ushort SoundFrequency { get; set; }

	[FieldOrder( 2 )]
	public byte SoundLevel { get; set; }

	[FieldOrder( 3 )]
	public OnOffEnum Light { get; set; }

	[FieldOrder( 4 )]
	public ModeEnum Mode { get; set; }

	[FieldOrder( 5 )]
	public OnOffEnum FirstDoseThreshold { get; set; }

	[FieldOrder( 6 )]
	public OnOffEnum SecondDoseThreshold { get; set; }

	[FieldOrder( 7 )]
	public OnOffEnum FirstDoseRateThreshold { get; set; }

	[FieldOrder( 8 )]
	public OnOffEnum SecondDoseRateThreshold { get; set; }

	[FieldOrder( 9 )]
	public OnOffEnum DoseMode { get; set; }

	[FieldOrder( 10 )]
	public OnOffEnum ButtonSound { get; set; }

	/// <summary>
	/// FieldLength fixes this at 2 bytes, and the NUL default fills the slot when nothing is set.
	/// GetInitials always returns two characters, e.g. "Ann Lee" gives "AL".
	/// </summary>
	[FieldOrder( 11 ), FieldLength( 2 )]
	public string WearerInitials { get; set; } = "\0\0";

	/// <summary>
	/// Three bytes; GetLastThreeWearerIdDigits left-pads short ids with NUL, e.g. "7" becomes two
	/// NULs then "7", and keeps the last three characters of longer ids.
	/// </summary>
	[FieldOrder( 12 ), FieldLength( 3 )]
	public string WearerId { get; set; } = "\0\0\0";
}
