/*
 * Describes the fixed binary layout of one CNET GPS payload for BinarySerializer, which fills the
 * fields in FieldOrder sequence. The sizes add up to 37 bytes (4+4+2+4+4+4+2+2+2, six single
 * bytes, then one text byte and two text bytes).
 */
using BinarySerialization;

namespace QualaNor.Providers.Cnet.Internal
{
	public class CnetGpsPacket
	{
		[FieldOrder(0)]
		public uint Time { get; set; }

		[FieldOrder(1)]
		public uint Date { get; set; }

		/// <summary>
		/// Latitude lead is 16 bits, so its sign flag is 0x8000, while the 32-bit longitude lead
		/// uses 0x80000000.
		/// </summary>
		[FieldOrder(2)]
		public ushort LatLead { get; set; }

		[FieldOrder(3)]
		public uint LatTail { get; set; }

		[FieldOrder(4)]
		public uint LongLead { get; set; }

		[FieldOrder(5)]
		public uint LongTail { get; set; }

		[FieldOrder(6)]
		public ushort Speed { get; set; }

		[FieldOrder(7)]
		public ushort Course { get; set; }

		[FieldOrder(8)]
		public short Altitude { get; set; }

		[FieldOrder(9)]
		public byte SatState { get; set; }

		[FieldOrder(10)]
		public byte Pdop { get; set; }

		[FieldOrder(11)]
		public byte Hdop { get; set; }

		[FieldOrder(12)]
		public byte Vdop { get; set; }

		[FieldOrder(13)]
		public byte Mfr { get; set; }

		[FieldOrder(14)]
		public byte Status { get; set; }

		[FieldOrder(15)]
		[FieldLength(1)]
		public string EndOfMessage { get; set; }

		/// <summary>
		/// Two characters of hex text, compared by the provider against an XOR checksum.
		/// </summary>
		[FieldOrder(16)]
		[FieldLength(2)]
		public string Crc { get; set; }
	}
}
