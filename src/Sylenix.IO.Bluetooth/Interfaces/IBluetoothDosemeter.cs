using Sylenix.ElectronicDosemeter;

namespace Sylenix.IO.Bluetooth.Interfaces;

/// <summary>
/// Provides methods for interacting with a connected BluetoothDosemeter.
/// </summary>
public interface IBluetoothDosemeter : IElectronicDosemeter
{
   /// <summary>
   /// Gets the Bluetooth address of the connected dosemeter.
   /// </summary>
   UInt64 BluetoothAddress { get; }

   /// <summary>
   /// Raised when a dosemeter device is removed. This can happen if the Bluetooth connection is lost while
   /// the device is in use by the application.
   /// </summary>
   void DeviceRemoved();
}
