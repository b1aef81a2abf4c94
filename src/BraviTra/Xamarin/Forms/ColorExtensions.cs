/*
 * Adds extension methods to the Xamarin.Forms Color type. One formats a colour as an #AARRGGBB hex
 * string. The others shift luminosity, hue or saturation by a fraction from 0 to 1. The increase
 * methods move the component that fraction of the way toward 1, and the decrease methods scale it
 * down toward 0. Each returns a new colour built with the matching With method and rejects
 * fractions outside the range.
 */
using System;

// ReSharper disable once CheckNamespace

namespace Xamarin.Forms
{
	public static class ColorExtensions
	{
		/// <summary>
		///     Hex format #AARRGGBB
		/// </summary>
		public static string ToHexString(this Color color)
		{
			// Components are doubles from 0 to 1, and the cast truncates, so 0.5 gives 127 (7F),
			// not 128.
			int red = (int) (color.R * 255);
			int green = (int) (color.G * 255);
			int blue = (int) (color.B * 255);
			int alpha = (int) (color.A * 255);
			// X2 pads each byte to two uppercase hex digits, and alpha comes first.
			var hex = $"#{alpha:X2}{red:X2}{green:X2}{blue:X2}";

			return hex;
		}

		public static Color IncreaseLuminosity(this Color color, double increase)
		{
			// Bounds are inclusive: 0 leaves the colour unchanged and 1 gives full luminosity.
			if ((increase < 0) || (increase > 1))
			{
				throw new ArgumentOutOfRangeException(nameof(increase), increase, "Value must be 0 to 1.");
			}

			// Covers that fraction of the remaining distance to 1: luminosity 0.4 with increase
			// 0.5 gives 0.4 + 0.5 × 0.6 = 0.7.
			var luminosity = color.Luminosity + increase * (1 - color.Luminosity);
			color = color.WithLuminosity(luminosity);

			return color;
		}

		public static Color DecreaseLuminosity(this Color color, double decrease)
		{
			if ((decrease < 0) || (decrease > 1))
			{
				throw new ArgumentOutOfRangeException(nameof(decrease), decrease, "Value must be 0 to 1.");
			}

			// Scales toward 0: luminosity 0.4 with decrease 0.5 gives 0.2.
			var luminosity = color.Luminosity * (1 - decrease);
			color = color.WithLuminosity(luminosity);

			return color;
		}

		public static Color IncreaseHue(this Color color, double increase)
		{
			if ((increase < 0) || (increase > 1))
			{
				throw new ArgumentOutOfRangeException(nameof(increase), increase, "Value must be 0 to 1.");
			}

			// Hue uses the same formula, so it approaches 1 rather than wrapping around.
			var hue = color.Hue + increase * (1 - color.Hue);
			color = color.WithHue(hue);

			return color;
		}

		public static Color DecreaseHue(this Color color, double decrease)
		{
			if ((decrease < 0) || (decrease > 1))
			{
				throw new ArgumentOutOfRangeException(nameof(decrease), decrease, "Value must be 0 to 1.");
			}

			var hue = color.Hue * (1 - decrease);
			color = color.WithHue(hue);

			return color;
		}

		public static Color IncreaseSaturation(this Color color, double increase)
		{
			if ((increase < 0) || (increase > 1))
			{
				throw new ArgumentOutOfRangeException(nameof(increase), increase, "Value must be 0 to 1.");
			}

			var saturation = color.Saturation + increase * (1 - color.Saturation);
			color = color.WithSaturation(saturation);

			return color;
		}

		public static Color DecreaseSaturation(this Color color, double decrease)
		{
			if ((decrease < 0) || (decrease > 1))
			{
				throw new ArgumentOutOfRangeException(nameof(decrease), decrease, "Value must be 0 to 1.");
			}

			var saturation = color.Saturation * (1 - decrease);
			color = color.WithSaturation(saturation);

			return color;
		}
	}
}
