/*
 * Typed shapes for the JSON payloads returned by connection, firmware, bonding, service discovery,
 * read, write and indication commands. Raw strings are kept as sent, and JsonIgnore properties
 * parse them on demand into numbers, addresses or bytes.
 */
using Sylenix.CS.Universal.Converters;

using Newtonsoft.Json;

using System.Globalization;

namespace Sylenix.IO.Bluetooth.BleuIo.Reponses
{
	internal sealed class ConnectionStatusResponse
	{
		[JsonProperty("connidx")]
		public string ConnIdx { get; set; }

		/// <summary>
		/// Parses hex, so "000B" gives 11; a null or non-hex index throws.
		/// </summary>
		[JsonIgnore]
		public int ConnIdxInt => int.Parse(ConnIdx, NumberStyles.HexNumber);
		public string Addr { get; set; }

		[JsonProperty("our role")]
		public string OurRole { get; set; }
		public bool Bonded { get; set; }
		public bool Paired { get; set; }

		/// <summary>
		/// Strips colons and brackets before parsing, so "[0]01:02:03:04:05:06" becomes hex
		/// 0010203040506, which is the address with a leading zero digit.
		/// </summary>
		[JsonIgnore]
		public ulong BluetoothAddress => Addr == null ? 0 : ulong.Parse(Addr.Replace(":", "").Replace("[", "").Replace("]", ""), NumberStyles.HexNumber);
	}

	internal sealed class FirmwareResponse
	{
		[JsonProperty("FW_VER")]
		public string FwVer { get; set; }

		[JsonProperty("gap_role")]
		public string Gap_role { get; set; }
	}

	internal sealed class PairingStatusResponse
	{
		[JsonProperty("bonded_addr")]
		public string BondedAddr { get; set; }

		/// <summary>
		/// A missing value and the literal "none" both give 0.
		/// </summary>
		[JsonIgnore]
		public ulong BondedAddress => BondedAddr == null || BondedAddr == "none" ? 0 : ulong.Parse(BondedAddr.Replace(":", "").Replace("[", "").Replace("]", ""), System.Globalization.NumberStyles.HexNumber);
	}

	internal sealed class ReadCharacteristicResponse
	{
		[JsonProperty("status")]
		public int ReadStatus { get; set; }
		
		[JsonProperty("len")]
		public int Len { get; set; }

		[JsonProperty("hex")]
		public string Hex { get; set; }

		/// <summary>
		/// Skips the first two characters of Hex before converting the rest.
		/// </summary>
		[JsonIgnore]
		public IEnumerable<byte> Data => HexConverter.FromString(Hex?.Substring(2));
	}

	internal sealed class ServiceFoundResponse
	{
		public string Handle { get; set; }

		[JsonIgnore]
		public int HandleInt => int.Parse(Handle, NumberStyles.HexNumber);

		public string Type { get; set; }

		public string Uuid { get; set; }

		public string Prop { get; set; }

		[JsonProperty("prop_fmt")]
		public string PropFormat { get; set; }
	}

	internal sealed class ValueIndicationResponse
	{
		[JsonProperty("hex")]
		public string Hex { get; set; }

		/// <summary>
		/// Len is a string here, unlike the integer Len on ReadCharacteristicResponse.
		/// </summary>
		[JsonProperty("len")]
		public string Len { get; set; }

		[JsonIgnore]
		public IEnumerable<byte> Data => HexConverter.FromString(Hex?.Substring(2));
	}

	internal sealed class WriteResponse
	{
		[JsonProperty("status")]
		public int WriteStatus { get; set; }
	}
}
