/*
 * Formats a 64-bit Bluetooth address as a colon-separated MAC string or as six bytes.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Sylenix.IO.Bluetooth.Extensions
{
    public static class ScanResultExtensions
    {
        private static readonly Regex MAC_REGEX = new Regex(@"(.{2})(.{2})(.{2})(.{2})(.{2})(.{2})");

        private const string REGEX_REPLACE = "$1:$2:$3:$4:$5:$6";

        public static string ToMacAddress(this ulong? address)
        {
            return address?.ToMacAddress();
        }

        public static string ToMacAddress(this ulong address)
        {
            var bleuDeviceId = address.ToString("X");
            // Make sure it's 12 characters long with leading zeroes
            string zeroes = new string('0', 12 - bleuDeviceId.Length);
            // Example: 0x1A2B3C4D5E becomes 1A2B3C4D5E, is padded to 001A2B3C4D5E, and the regex
            // then gives 00:1A:2B:3C:4D:5E.
            bleuDeviceId = zeroes + bleuDeviceId;
            var macAddress = MAC_REGEX.Replace(bleuDeviceId, REGEX_REPLACE);
            return macAddress;
        }

        public static byte[] ToMacAddressBytes(this ulong address)
        {
            // BitConverter follows the machine's byte order; on a little-endian host the low six
            // bytes are taken and reversed, so the most significant byte comes first.
            return BitConverter.GetBytes(address).Take(6).Reverse().ToArray();
        }
    }
}
