/*
 * Indicated value as hex text; Data skips the first two characters of Hex before decoding bytes.
 */
using Sylenix.CS.Universal.Converters;
using System.Collections.Generic;

namespace BraviTra.Reader.Bluetooth.BleuIo.Reponses
{
    class ValueIndicationResponse
    {
        public string Hex { get; set; }

        public string Len { get; set; }

        public IEnumerable<byte> Data => HexConverter.FromString(Hex?.Substring(2));
    }
}
