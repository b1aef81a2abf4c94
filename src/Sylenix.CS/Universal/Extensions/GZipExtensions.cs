using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading.Tasks;

namespace Sylenix.CS.Universal.Extensions {
    /// <summary>
    /// A class that contains extensions methods related to byte arrays.
    /// </summary>
    public static class GZipExtensions {
        /// <summary>
        /// "Zips" (Can compress/decompress if available) a string
        /// </summary>
        public static Task<byte[]> ZipAsync(this string input) {
            return ZipAsync(input, Encoding.UTF8);
        }

        /// <summary>
        /// "Zips" (Can compress/decompress if available) a string
        /// </summary>
        public static Task<byte[]> ZipAsync(this string input, Encoding encoding) {
            return ZipAsync(encoding.GetBytes(input));
        }

        /// <summary>
        /// "Zips" (Can compress/decompress if available) a byte array
        /// </summary>
        public static async Task<byte[]> ZipAsync(this byte[] bytes) {
            using (MemoryStream inputStream = new MemoryStream(bytes)) {
                using (MemoryStream outputStream = new MemoryStream()) {
                    // Disposing the GZipStream also disposes outputStream, so the outer using only
                    // repeats that disposal.
                    using (GZipStream gZipStream = new GZipStream(outputStream, CompressionMode.Compress)) {
                        // The GZipStream must be disposed before reading the output, because
                        // disposing it writes the final compressed block and footer; reading
                        // earlier would give a truncated archive.
                        await inputStream.CopyToAsync(gZipStream).ConfigureAwait(false);
                    }

                    // ToArray still works after the GZipStream has closed the underlying stream,
                    // since a MemoryStream keeps its buffer readable after disposal.
                    return outputStream.ToArray();
                }
            }
        }

        /// <summary>
        /// "Zips" (Can compress/decompress if available) a string
        /// </summary>
        public static byte[] Zip(this string input) {
            return Zip(input, Encoding.UTF8);
        }

        /// <summary>
        /// "Zips" (Can compress/decompress if available) a string
        /// </summary>
        public static byte[] Zip(this string input, Encoding encoding) {
            return Zip(encoding.GetBytes(input));
        }

        /// <summary>
        /// "Zips" (Can compress/decompress if available) a byte array
        /// </summary>
        public static byte[] Zip(this byte[] bytes) {
            using (MemoryStream inputStream = new MemoryStream(bytes)) {
                using (MemoryStream outputStream = new MemoryStream()) {
                    using (GZipStream gZipStream = new GZipStream(outputStream, CompressionMode.Compress)) {
                        // Same order as the async version: the copy finishes and the GZipStream is
                        // closed before ToArray, or the trailer would be missing.
                        inputStream.CopyTo(gZipStream);
                    }

                    return outputStream.ToArray();
                }
            }
        }

        /// <summary>
        /// "Unzips" (Decompresses if available) a byte array and returns it as a string
        /// </summary>
        public static Task<string> UnzipTextAsync(this byte[] bytes) {
            return UnzipTextAsync(bytes, Encoding.UTF8);
        }

        /// <summary>
        /// "Unzips" (Decompresses if available) a byte array and returns it as a string
        /// </summary>
        public static async Task<string> UnzipTextAsync(this byte[] bytes, Encoding encoding) {
            return encoding.GetString(await UnzipAsync(bytes).ConfigureAwait(false));
        }

        /// <summary>
        /// "Unzips" (Decompresses if available) a byte array
        /// </summary>
        public static async Task<byte[]> UnzipAsync(this byte[] bytes) {
            using (MemoryStream inputStream = new MemoryStream(bytes)) {
                using (MemoryStream outputStream = new MemoryStream()) {
                    // Input that is not valid gzip data throws while copying; there is no fallback
                    // that returns the bytes unchanged.
                    using (GZipStream gZipStream = new GZipStream(inputStream, CompressionMode.Decompress)) {
                        await gZipStream.CopyToAsync(outputStream).ConfigureAwait(false);
                    }

                    return outputStream.ToArray();
                }
            }
        }

        /// <summary>
        /// "Unzips" (Decompresses if available) a byte array and returns it as a string
        /// </summary>
        public static string UnzipText(this byte[] bytes) {
            return UnzipText(bytes, Encoding.UTF8);
        }

        /// <summary>
        /// "Unzips" (Decompresses if available) a byte array and returns it as a string
        /// </summary>
        public static string UnzipText(this byte[] bytes, Encoding encoding) {
            return encoding.GetString(Unzip(bytes));
        }

        /// <summary>
        /// "Unzips" (Decompresses if available) a byte array
        /// </summary>
        public static byte[] Unzip(this byte[] bytes) {
            using (MemoryStream inputStream = new MemoryStream(bytes)) {
                using (MemoryStream outputStream = new MemoryStream()) {
                    using (GZipStream gZipStream = new GZipStream(inputStream, CompressionMode.Decompress)) {
                        // Empty input fails here as well, since a gzip stream needs at least its
                        // header.
                        gZipStream.CopyTo(outputStream);
                    }

                    return outputStream.ToArray();
                }
            }
        }
    }
}
