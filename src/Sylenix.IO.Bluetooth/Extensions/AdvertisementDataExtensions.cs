/*
 * Classifies an advertisement as RadFlash or None. A match is either a connectable advert that
 * lists the custom service UUID, or manufacturer data longer than four bytes whose first two
 * bytes, read as a UInt16, equal 0x2FF and whose fourth byte is 0x50.
 */
using System;
using System.Linq;
using BraviTra.Reader.Bluetooth.Interfaces;

namespace Sylenix.IO.Bluetooth.Extensions
{
    internal static class ServiceUuids
    {
        public static readonly Guid SERVICE_UUID = Guid.Parse("23506f6c-696d-6173-7465-725f55554944");
        public static readonly Guid DEVICE_INFORMATION_UUID = Guid.Parse("0000180a-0000-1000-8000-00805f9b34fb");
    }

    public static class AdvertisementDataExtensions
    {
        public static BluetoothDeviceType GetDeviceType(this IBluetoothAdvertisementData advertisement)
        {
            var result = BluetoothDeviceType.None;

            var manufacturerData = advertisement.ManufacturerData;
            // The length check ensures bytes 0 to 3 exist before they are read; a non-connectable
            // advert can match only through its manufacturer data.
            if ((advertisement.IsConnectable && advertisement.ServiceUuids.Contains(ServiceUuids.SERVICE_UUID)) ||
                (manufacturerData != null && manufacturerData.Length > 4 && BitConverter.ToUInt16(manufacturerData, 0) == 0x2FF && manufacturerData[3] == 0x50))
            {
                result = BluetoothDeviceType.RadFlash;
            }

            return result;
        }
    }
}
