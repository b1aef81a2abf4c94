/*
 * Parses the reader's configuration, read as 66 characters of '~'-separated fields, into turnstile
 * mode, limited-range mode and retry count.
 */
using System.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses;

internal class DmcReaderConfigResponse : DmcResponse
{
	private const int MODE_OFFSET = 1;
	private const int LIMITED_RANGE_OFFSET = 10;
	private const int RETRIES_OFFSET = 12;
	public const int READER_CONFIG_RESPONSE_LENGTH = 66;

	public byte NumberOfRetries { get; set; }
	public bool LimitedRangeMode { get; set; }
	public TurnstileMode TurnstileMode { get; set; }

	public override void Deserialize(BinaryReader data)
	{
		// ReadChars decodes through the reader's encoding, so 66 characters may span more than 66
		// bytes.
		var config = new string(data.ReadChars(READER_CONFIG_RESPONSE_LENGTH));

		var configParts = config.Split('~');
		// Field 1 is hex, so "0A" gives 10; fields 10 and 12 are decimal. Fewer than 13 fields
		// throws IndexOutOfRangeException, and non-numeric text throws FormatException.
		TurnstileMode = (TurnstileMode)Convert.ToByte(configParts[MODE_OFFSET], 16);
		// Only the exact value 1 sets limited range; 2 reads as false.
		LimitedRangeMode = byte.Parse(configParts[LIMITED_RANGE_OFFSET]) == 0b1;
		NumberOfRetries = byte.Parse(configParts[RETRIES_OFFSET]);
	}
}
