/*
 * Carries the four threshold floats for a Thresholds settings command, written in FieldOrder
 * sequence as 16 bytes.
 */
using BinarySerialization;
using Sylenix.ElectronicDosemeter.RadFlash.Interfaces;

namespace Sylenix.ElectronicDosemeter.RadFlash.Internal;

internal sealed class ThresholdsFrame : IRadFlashSettingsFrame
{
	[FieldOrder( 1 )]
	public float Hp10DoseThreshold1 { get; set; }

	[FieldOrder( 2 )]
	public float Hp10DoseThreshold2 { get; set; }

	[FieldOrder( 3 )]
	public float Hp10DoseRateThreshold1 { get; set; }

	[FieldOrder( 4 )]
	public float Hp10DoseRateThreshold2 { get; set; }
}
