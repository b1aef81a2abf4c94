namespace Sylenix.IO.Bluetooth.Interfaces;

/// <summary>
/// Provides the Bluetooth address for an addressable device.
/// </summary>
public interface IBluetoothAddressable
{
   /// <summary>
   /// Gets the 48-bit Bluetooth device address of this Bluetooth device.
   /// </summary>
   UInt64 BluetoothAddress { get; }
}
