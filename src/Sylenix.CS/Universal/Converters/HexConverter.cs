using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Sylenix.CS.Universal.Extensions;

namespace Sylenix.CS.Universal.Converters {
    /// <summary>
    /// A class all methods and extensions to convert hex.
    /// </summary>
    public static class HexConverter {
        private static readonly char[] HEX_CHARS = "0123456789ABCDEF" .ToCharArray();

        /// <summary>
        /// Converts a byte[] to a hex string.
        /// </summary>
        public static string ToString(IEnumerable<byte> bytes) {
            if (bytes == null) {
                return null;
            }
            
            StringBuilder sb = new StringBuilder();
            
            foreach (byte @byte in bytes) {
                // High nibble first, then low, uppercase; for example, 0x3C becomes "3C".
                sb.Append(HEX_CHARS[@byte >> 4]);
                sb.Append(HEX_CHARS[@byte & 0xF]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Converts a HEX string to byte[].
        /// </summary>
        /// <param name="hex">The string to convert.</param>
        public static IEnumerable<byte> FromString(string hex) {
            if (hex == null) {
                return null;
            }

            string cleanString = hex.RemoveAllWhitespace();
            // An odd length ignores the last character, so "ABC" gives one byte, 0xAB; a non-hex
            // pair throws only when the result is enumerated, because evaluation is deferred.
            return Enumerable.Range(0, cleanString.Length / 2).Select(x => Convert.ToByte(cleanString.Substring(x * 2, 2), 16));
        }
    }
}
