/*
 * Holds the parsed form of one line from the radio and decodes raw advertising payloads.
 * CommandResponse carries the type, command index, event and key-value properties set by the
 * parser. InternalScanRecord walks length-prefixed advertising structures into a
 * BluetoothAdvertisementData and turns 16-, 32- or 128-bit UUID bytes into Guids.
 */
using Sylenix.IO.Bluetooth.BleuIo.Constants;

using Newtonsoft.Json;

using System.Text;

namespace Sylenix.IO.Bluetooth.BleuIo.Internal;

internal sealed class CommandResponse
{
	public bool Success { get; set; }
	public bool IsJsonResponse { get; set; }
	public string? ErrorMessage { get; set; }
	public bool Completed { get; set; }
	public bool ResumeScanning { get; set; }
	public string? ResponseData { get; set; }

	/// <summary>
	/// Maps the first JSON key of a line to a type; any key not listed, such as a numeric event id,
	/// becomes Event.
	/// </summary>
	public static ResponseType GetResponseType(string key)
	{
		return key switch
		{
			"C" => ResponseType.Command,
			"A" => ResponseType.Acknowledgement,
			"R" => ResponseType.Reply,
			"E" => ResponseType.End,
			"S" => ResponseType.Scan,
			"SF" => ResponseType.ScanFind,
			"ST" => ResponseType.ScanTarget,
			"SE" => ResponseType.ScanEnd,
			_ => ResponseType.Event
		};
	}

	public ResponseType ResponseType { get; set; }
	public int CommandIndex { get; set; }
	public BleuIoEvent EventId { get; set; }
	public IReadOnlyDictionary<string, string>? Properties { get; set; }
	public BleuIoErrorCode ResponseCode { get; internal set; }
}

public class InternalScanRecord
{
	// 4.1 [Vol 3, Part C, Section 8.1.1 "Flags"])
	// 4.1.5 [Vol 3, Part C, Section 11.1.5 "Local Name"])
	// 4.1.9 [Vol 3, Part C, Section 11.1.9 "Service Data"])
	public static void Update(byte[] scanRecord, BluetoothAdvertisementData sr)
	{
		// Each record is a length byte that counts the type byte plus the data. Example: bytes 03
		// 09 41 42 give length 3, type 0x09 and data 41 42, and offset then moves 3 past the type
		// to reach the next length byte.
		var offset = 0;
		while (offset < scanRecord.Length)
		{
			var length = scanRecord[offset++];

			//Done once we run out of records
			if (length == 0 || length + offset > scanRecord.Length)
			{
				break;
			}

			var type = scanRecord[offset];
			//Done if our record isn't a valid type
			if (type == 0x00)
			{
				break;
			}

			var data = new byte[length - 1];
			Array.Copy(scanRecord, offset + 1, data, 0, length - 1);

			switch ((AdvertisementRecordType)type)
			{
				case AdvertisementRecordType.TxPowerLevel:
					sr.TxPower = (sbyte)data[0];
					break;
				case AdvertisementRecordType.CompleteLocalName:
				{
					// The first name found wins, whether complete or short, and a name already set
					// on sr is kept.
					if (!string.IsNullOrEmpty(sr.LocalName))
					{
						break;
					}

					sr.LocalName = Encoding.UTF8.GetString(data, 0, data.Length);
				}

					break;
				case AdvertisementRecordType.ShortLocalName:
				{
					if (!string.IsNullOrEmpty(sr.LocalName))
					{
						break;
					}

					sr.LocalName = Encoding.UTF8.GetString(data, 0, data.Length);
				}

					break;
				case AdvertisementRecordType.ServiceData16Bit:
				case AdvertisementRecordType.ServiceData32Bit:
				case AdvertisementRecordType.ServiceData128Bit:
					// Service data records accumulate in the list, while manufacturer data is
					// replaced by the last such record.
					sr.ServiceData.Add(data);
					break;
				case AdvertisementRecordType.ManufacturerSpecificData:
				{
					sr.ManufacturerData = data;
				}
					break;
			}

			offset += length;
		}
	}

	// Convert a 16-, 32- or 128-bit UUID to a Guid
	public static Guid ToGuid(byte[] uuidBytes)
	{
		// Reverses the caller's array in place to get big-endian hex. Example: {0x0F, 0x18}
		// becomes "180F", which is padded into 0000180f-0000-1000-8000-00805f9b34fb using the
		// Bluetooth base UUID.
		Array.Reverse(uuidBytes);
		var uuid = BitConverter.ToString(uuidBytes).Replace("-", string.Empty);
		switch (uuid.Length)
		{
			case 4:
			{
				uuid = "0000" + uuid + "-0000-1000-8000-00805f9b34fb";
				return Guid.Parse(uuid);
			}
			case 8:
			{
				uuid += "-0000-1000-8000-00805f9b34fb";
				return Guid.Parse(uuid);
			}
			case 16:
			case 32:
				return Guid.Parse(uuid);
			default:
				return Guid.Empty;
		}
	}
}

internal sealed class AdRecord
{
	public AdRecord(AdvertisementRecordType type, byte[] data)
	{
		Data = data;
		Type = type;
	}

	public byte[] Data { get; }
	public AdvertisementRecordType Type { get; }
}
