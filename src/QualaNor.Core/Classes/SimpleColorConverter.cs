using System;
using System.Globalization;
using Sylenix.CS.Universal.Models;

namespace QualaNor.Core.Classes
{
	/// <summary>
	/// Stores colours as "#AARRGGBB" (nine characters); "#RRGGBB" reads as opaque.
	/// </summary>
	public static class SimpleColorConverter
	{
		public static SimpleColor FromHexString(string hex)
		{
			if (string.IsNullOrWhiteSpace(hex))
				return null;

			// TrimStart removes every leading '#', so "##FF0000" also parses. Six digits get "FF"
			// put in front, which makes the colour opaque.
			var digits = hex.Trim().TrimStart('#');
			if (digits.Length == 6)
				digits = "FF" + digits;
			// A string of any other length, or one with a non-hex character, throws instead of
			// returning null.
			if (digits.Length != 8 || !uint.TryParse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var argb))
				throw new FormatException($"'{hex}' is not a colour of the form #AARRGGBB or #RRGGBB.");

			// Each channel is shifted down and cut to its low byte. For example, 0x80FF0000 gives
			// A 128, R 255, G 0 and B 0.
			return new SimpleColor
			{
				A = (byte)(argb >> 24),
				R = (byte)(argb >> 16),
				G = (byte)(argb >> 8),
				B = (byte)argb
			};
		}

		/// <summary>
		/// X2 writes uppercase digits, so a colour read from "#ff0000" is written back as
		/// "#FFFF0000".
		/// </summary>
		public static string ToHexString(SimpleColor color)
			=> color == null ? null : $"#{color.A:X2}{color.R:X2}{color.G:X2}{color.B:X2}";
	}
}
