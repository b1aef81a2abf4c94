/*
 * One scan result: signal strength, advertisement fields and the sender's address.
 */
namespace BraviTra.Reader.Bluetooth.Interfaces;

public interface IBluetoothScanResult
{
    int Rssi { get; }
    IBluetoothAdvertisementData AdvertisementData { get; }
    ulong BluetoothAddress { get; }
}
