/*
 * Result of a characteristic read; Data drops the first two characters of Hex and decodes the rest
 * as hex bytes.
 */
using Sylenix.CS.Universal.Converters;
using System.Collections.Generic;

namespace BraviTra.Reader.Bluetooth.BleuIo.Reponses;

class ReadCharacteristicResponse
{
    public int ReadStatus { get; set; }

    public int Len { get; set; }

    public string Hex { get; set; }

    public IEnumerable<byte> Data => HexConverter.FromString(Hex?.Substring(2));
}
