/*
 * Byte values for HistoryStepFrame.HistoryType, serialised as one byte.
 */
namespace Sylenix.ElectronicDosemeter.RadFlash.Internal;

public enum HistoryType : byte
{
	Cyclic = 0x00,
	Linear = 0x01
}
