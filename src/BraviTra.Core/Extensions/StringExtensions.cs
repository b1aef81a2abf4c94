/*
 * Helpers that make strings usable as file or folder names, and that prefix a name with the
 * current zone name or the computer name.
 */
using BraviTra.Core.Models.Settings;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace BraviTra.Core.Extensions
{
    public static class StringExtensions
    {
        private const string DEFAULT_REPLACEMENT = "_";

        public static string ReplaceInvalidPathChars(this string folderName, string replacement = DEFAULT_REPLACEMENT)
        {
            return folderName.ReplaceInvalidChars(Path.GetInvalidPathChars(), replacement);
        }

        public static string ReplaceInvalidFileNameChars(this string fileName, string replacement = DEFAULT_REPLACEMENT)
        {
            return fileName.ReplaceInvalidChars(Path.GetInvalidFileNameChars(), replacement);
        }

        /// <summary>
        /// The pattern has two alternatives. A run of dots at the end of the string, together with
        /// any invalid characters just before it, becomes one replacement; any other run of invalid
        /// characters also becomes one replacement. On Windows, "a:b&lt;&gt;c.." becomes "a_b_c_".
        /// </summary>
        public static string ReplaceInvalidChars(this string input, char[] invalidChars, string replacement = DEFAULT_REPLACEMENT)
        {
            string invalidCharsRegex = Regex.Escape(new string(invalidChars));
            string regexPattern = string.Format(@"([{0}]*\.+$)|([{0}]+)", invalidCharsRegex);
            return Regex.Replace(input, regexPattern, replacement);
        }

        /// <summary>
        /// Uses the zone name only when both the zone and its ID are set, and the machine name
        /// otherwise, joined to the file name by a space.
        /// </summary>
        public static string PrependMachineInformation(this string fileName)
        {
            string machineInformation = AppState.Instance.Zone?.ID != null
                                      ? AppState.Instance.Zone.Name
                                      : Environment.MachineName;

            return machineInformation + " " + fileName;
        }
    }
}
