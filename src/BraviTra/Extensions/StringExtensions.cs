/*
 * Filters a string down to letters, digits or both, keeping the kept characters in their original
 * order.
 */
using System;

namespace BraviTra.Extensions
{
    public static class StringExtensions
    {
        public static string RemoveNonLetters(this string input)
        {
            return input.RemoveAllExcept(char.IsLetter);
        }

        public static string RemoveNonDigits(this string input)
        {
            return input.RemoveAllExcept(char.IsDigit);
        }

        public static string RemoveNonLettersAndNonDigits(this string input)
        {
            return input.RemoveAllExcept(m => char.IsLetter(m) || char.IsDigit(m));
        }

        /// <summary>
        /// Array.FindAll keeps only the characters the predicate accepts, so RemoveNonDigits on
        /// "a1-b2" gives "12".
        /// </summary>
        private static string RemoveAllExcept(this string input, Predicate<char> match)
        {
            return new string(Array.FindAll(input.ToCharArray(), match));            
        }
    }
}
