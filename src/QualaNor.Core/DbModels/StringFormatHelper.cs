using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// Checks composite format strings such as "Issued to {0} at {1:t}".
    /// </summary>
    public static class StringFormatHelper
    {
        private static readonly Regex PLACEHOLDER = new(@"\{(\d+)", RegexOptions.Compiled);

        /// <summary>
        /// The highest placeholder index, or null when there is none; escaped braces ("{{") do not count.
        /// </summary>
        public static int? GetMaxPlaceholderIndex(string format)
        {
            if (string.IsNullOrEmpty(format))
                return null;

            var indices = PLACEHOLDER.Matches(format.Replace("{{", string.Empty).Replace("}}", string.Empty))
                .Select(m => int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture))
                .ToArray();
            return indices.Length == 0 ? null : indices.Max();
        }

        /// <summary>
        /// True when string.Format accepts the format with as many arguments as it names.
        /// </summary>
        public static bool IsValid(string format)
        {
            if (format == null)
                return true;

            try
            {
                _ = string.Format(CultureInfo.InvariantCulture, format, new object[(GetMaxPlaceholderIndex(format) ?? -1) + 1]);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
