using System.IO;
using System.Linq;

namespace QualaNor.Core.IO
{
    public static class FileNameSanitizer
    {
        // The characters Windows refuses in a file name, whatever system the server runs on, so
        // a downloaded file can be saved anywhere.
        private static readonly char[] invalidChars = Path.GetInvalidFileNameChars()
            .Concat(new[] { '<', '>', ':', '"', '/', '\\', '|', '?', '*' })
            .Distinct()
            .ToArray();

        /// <summary>
        /// Replaces each character that may not stand in a file name with an underscore.
        /// </summary>
        public static string Sanitize(string fileName)
            => new string(fileName.Select(c => invalidChars.Contains(c) || char.IsControl(c) ? '_' : c).ToArray());
    }
}
