/*
 * Abstract base for a parsed advertisement: subclasses supply the dosemeter make and device type,
 * and the base holds the serial number and address fixed at construction.
 */
using Sylenix.ElectronicDosemeter;

namespace Sylenix.IO.Bluetooth.Advertisements
{
    public abstract class BluetoothAdvertisement
    {
        public abstract DosemeterMake DosemeterMake { get; }

        public abstract BluetoothDeviceType BluetoothDeviceType { get; }

        protected BluetoothAdvertisement(string serialNumber, ulong bluetoothAddress)
        {
            SerialNumber = serialNumber;
            BluetoothAddress = bluetoothAddress;
        }

        public string SerialNumber { get; }

        public ulong BluetoothAddress { get; }
    }
}
