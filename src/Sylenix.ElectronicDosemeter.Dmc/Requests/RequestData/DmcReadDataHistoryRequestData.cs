/*
 * Builds a history read request: a fixed lead byte 4, the record count, the start address and a
 * zero ushort pad.
 */
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Requests.RequestData;

internal class DmcReadDataHistoryRequestData : DmcFunctionRequestData
{
	public ushort Address { get; }
	public byte Count { get; }

	public DmcReadDataHistoryRequestData(ushort address, byte count)
	{
		Address = address;
		Count = count;
	}

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write((byte)4);

		writer.Write(Count);
		// BinaryWriter writes a ushort little-endian, so address 0x0102 goes out as bytes 02 01,
		// after the count byte.
		writer.Write(Address);
		writer.Write((ushort)0); // Unused
	}
}
