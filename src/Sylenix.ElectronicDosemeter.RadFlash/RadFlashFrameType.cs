/*
 * Byte codes for StatusMessage.DataType, which picks the frame class.
 */
namespace Sylenix.ElectronicDosemeter.RadFlash
{
	public enum RadFlashFrameType : byte
	{
		MeasurementData = 0,
	}
}
