using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Plugin.BluetoothLE;

namespace BraviTra.Reader.Bluetooth.Extensions
{
    public static class ScanResultExtensions
    {
        private const string UWP_BLUETOOTH_ADDRESS_PROPERTY_NAME = "BluetoothAddress";
        private const string REGEX_REPLACE = "$1:$2:$3:$4:$5:$6";
        private static readonly Regex MAC_REGEX = new Regex("(.{2})(.{2})(.{2})(.{2})(.{2})(.{2})");

        /// <summary>
        /// Returns the 48-bit hardware address of the scanned device, or 0 when the adapter is not
        /// the desktop one and the result has no device.
        /// </summary>
        public static UInt64 GetBluetoothAddress(this IScanResult scanResult)
        {
            UInt64 bluetoothAddress = 0;

            Type adapterType = CrossBleAdapter.Current.GetType();

            // There is some special processing necessary for UWP since the BLE MAC addresses are exposed with different
            // properties on Android (a list) vs. UWP (a single value).
            if (adapterType.FullName == "BraviTra.Telemetry.Bluetooth.UWP.UwpAdapter") // Not a constant so we don't have an assembly dependency on UWP related code within that
            {
                // Find the property that represents ScanResult.AdvertisementData.BluetoothAddress
                PropertyInfo bluetoothAddressProperty =
                    scanResult.AdvertisementData.GetType().GetProperty(UWP_BLUETOOTH_ADDRESS_PROPERTY_NAME);

                // Check if scanning for MAC addresses is supported on this platform
                if (bluetoothAddressProperty == null)
                {
                    throw new InvalidOperationException(
                        $"Unable to find the '{UWP_BLUETOOTH_ADDRESS_PROPERTY_NAME}' property on a BLE adapter of type '{adapterType.FullName}'.");
                }

                // Get the MAC address for the current scan result
                object bluetoothAddressAsObject = bluetoothAddressProperty.GetValue(scanResult.AdvertisementData);
                // A null value also fails this check, so a missing address raises the cast error
                // rather than a null dereference.
                if (!(bluetoothAddressAsObject is UInt64))
                {
                    throw new InvalidCastException(
                        $"The '{UWP_BLUETOOTH_ADDRESS_PROPERTY_NAME}' property on a BLE adapter of type '{adapterType.FullName}' cannot be cast as a ulong.");
                }
                bluetoothAddress = (UInt64) bluetoothAddressAsObject;
            }
            else if (scanResult.Device != null)
            {
                // In Android, we get the MAC address from the device's GUID.  The last 6 octets represent the
                // lower 6 bytes (or 48 bits) of the MAC address of the device.

                foreach (byte octet in scanResult.Device.Uuid.ToByteArray().Skip(10).Take(6)) // Skip to the octets of interest
                {
                    // Bytes 10 to 15 of a Guid byte array keep the order they have in the Guid's
                    // text form, so shifting each in gives that order, e.g. AA BB CC DD EE FF
                    // becomes 0xAABBCCDDEEFF.
                    bluetoothAddress = (bluetoothAddress << 8) | octet;
                }
            }
            return bluetoothAddress;
        }

        public static string ToMacAddress(this UInt64 address)
        {
            string hexStr = address.ToString("X");

            // Left-pads to the 12 digits of a 48-bit address, e.g. 0x1A2B3C becomes
            // "0000001A2B3C". Values wider than 48 bits make the count negative, and the string
            // constructor throws.
            hexStr = new string('0', 12 - hexStr.Length) + hexStr;

            // Only the first 12 characters are grouped, so "0000001A2B3C" becomes
            // "00:00:00:1A:2B:3C".
            return MAC_REGEX.Replace(hexStr, REGEX_REPLACE);
        }

    }

}
