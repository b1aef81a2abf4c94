/*
 * Base message whose CRC8 byte, at FieldOrder 0, precedes every subclass field.
 */
using BinarySerialization;

namespace Sylenix.ElectronicDosemeter.RadFlash.Internal;

internal abstract class RadFlashMessage
{
	[FieldOrder( 0 )]
	public byte CRC8 { get; set; }
}
