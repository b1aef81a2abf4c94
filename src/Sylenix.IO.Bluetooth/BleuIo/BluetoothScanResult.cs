/*
 * Holds one Bluetooth scan result (signal strength, advertisement payload and device address),
 * filled by the constructor and changeable afterwards only inside this assembly.
 */
using BraviTra.Reader.Bluetooth.Interfaces;

namespace Sylenix.IO.Bluetooth.BleuIo;

/// <inheritdoc />
public class BluetoothScanResult : IBluetoothScanResult
{
    public BluetoothScanResult(int rssi, IBluetoothAdvertisementData advertisementData, ulong bluetoothAddress)
    {
        Rssi = rssi;
        AdvertisementData = advertisementData;
        BluetoothAddress = bluetoothAddress;
    }
    
    /// <summary>
    /// Internal setters let assembly code update a stored result.
    /// </summary>
    public int Rssi { get; internal set; }
    public IBluetoothAdvertisementData AdvertisementData { get; internal set; }
    public ulong BluetoothAddress { get; internal set; }
}
