namespace Sylenix.CS.Universal.Classes {
    /// <summary>
    /// A class that helps format amounts of bytes in human-friendly ways.
    /// </summary>
    public static class ByteFormatter {
        private static readonly string[] SUFFIXES = { "B", "KB", "MB", "GB", "TB", "PB" };

        /// <summary>
        /// Converts a byte amount to a user-friendly string.
        /// </summary>
        public static string ToFriendlyString(this long? bytes, string defaultValue = "? KB") {
            if (!bytes.HasValue) {
                return defaultValue;
            }

            return ToFriendlyString(bytes.Value);
        }

        /// <summary>
        /// Converts a byte amount to a user-friendly string.
        /// </summary>
        public static string ToFriendlyString(this long bytes) {
            double doubleBytes = bytes;
            int i;
            // Divides by 1024 until below 1024 or the largest suffix is reached; for example, 1536
            // gives "1.5 KB". Negative amounts always stay in "B".
            for (i = 0; doubleBytes >= 1024 && i < SUFFIXES.Length - 1; doubleBytes /= 1024, i++) { }

            // Up to two decimals with no trailing zeros, using the current culture's decimal
            // separator.
            return string.Format("{0:0.##} {1}", doubleBytes, SUFFIXES[i]);
        }
    }
}
