using BraviTra.Reader.Bluetooth.Interfaces;

namespace Sylenix.IO.Bluetooth.Interfaces;

/// <summary>
/// Provides methods to manage a device that can connect or be advertised (Peripheral).
/// </summary>
public interface IBluetoothConnectability
{
   /// <summary>
   /// Raised when an Advertisement for this device has been received.
   /// </summary>
   event EventHandler<BluetoothScanResult> AdvertisementReceived;

   /// <summary>
   /// Starts to scan for Advertisements with the intent to have rssi readings.
   /// </summary>
   /// <param name="bluetoothAddress">The MAC Address of the device to be scanned for.</param>
   /// <returns></returns>
   Task StartPollScanning(UInt64 bluetoothAddress);

   /// <summary>
   /// Stops scanning for Advertisements with the intent to have rssi readings. This is called after <see cref="StartPollScanning(UInt64)"/>.
   /// </summary>
   /// <returns></returns>
   Task StopPollScanning();
}
