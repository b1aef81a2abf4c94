/*
 * Pairs a signal strength with the advertisement data and the address it came from; the setters
 * are internal, so outside this assembly the values are read-only after construction.
 */
using BraviTra.Reader.Bluetooth.Interfaces;

namespace Sylenix.IO.Bluetooth
{
    public class BluetoothScanResult : IBluetoothScanResult
    {
        public BluetoothScanResult(int rssi, IBluetoothAdvertisementData advertisementData, ulong bluetoothAddress)
        {
            Rssi = rssi;
            AdvertisementData = advertisementData;
            BluetoothAddress = bluetoothAddress;
        }

        public int Rssi { get; internal set; }

        public IBluetoothAdvertisementData AdvertisementData { get; internal set; }

        public ulong BluetoothAddress { get; internal set; }
    }
}
