/*
 * Decodes a status notification: CRC8, device id, a DataType byte, then a frame whose class is
 * chosen by DataType.
 */
using BinarySerialization;
using Sylenix.ElectronicDosemeter.RadFlash.Interfaces;

namespace Sylenix.ElectronicDosemeter.RadFlash.Internal;

internal sealed class StatusMessage : RadFlashMessage
{
	[FieldOrder( 1 )]
	public byte DeviceId { get; set; } = 0x50;

	[FieldOrder( 2 )]
	public RadFlashFrameType DataType { get; set; }

	/// <summary>
	/// Only MeasurementData is mapped; other DataType values match no subtype.
	/// </summary>
	[FieldOrder( 3 )]
	[Subtype( nameof( DataType ), RadFlashFrameType.MeasurementData, typeof( MeasurementFrame ) )]
	public IRadFlashFrame? Frame { get; set; }
}
