/*
 * Filters strings character by character and converts separated words to Pascal case. The Remove
 * methods all route through RemoveAllExcept with a different predicate; a null input throws.
 */
using System;
using System.Linq;

namespace QualaNor.Core.Extensions
{
	public static class StringExtensions
	{
		public static string RemoveNonLetters(this string input) => RemoveAllExcept(input, char.IsLetter);

		public static string RemoveNonDigits(this string input) => RemoveAllExcept(input, char.IsDigit);

		public static string RemoveWhiteSpace(this string input) => RemoveAllExcept(input, (c) => !char.IsWhiteSpace(c));

		/// <summary>
		/// "latitude" gives "Latitude", "sensor_type id" gives "SensorTypeId".
		/// </summary>
		public static string ToPascalCase(this string input)
			=> string.Concat(input.Split(new[] { '_', ' ', '-' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(m => char.ToUpperInvariant(m[0]) + m.Substring(1)));

		public static string RemoveNonLettersAndNonDigits(this string input) => RemoveAllExcept(input, (m) => char.IsLetter(m) || char.IsDigit(m));

		/// <summary>
		/// Keeps the characters that match, in their original order; an empty input gives an empty
		/// string.
		/// </summary>
		private static string RemoveAllExcept(this string input, Predicate<char> match)
		{
			char[] chars = input.ToCharArray();
			char[] resultArr = Array.FindAll(chars, match);
			string result = new string(resultArr);
			return result;
		}
	}
}
