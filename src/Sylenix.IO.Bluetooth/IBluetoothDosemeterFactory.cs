/*
 * Creates a dosemeter object that works over an existing Bluetooth session.
 */
using Sylenix.IO.Bluetooth.Interfaces;

namespace Sylenix.IO.Bluetooth;

public interface IBluetoothDosemeterFactory
{
   IBluetoothDosemeter Create(IBluetoothSession bluetoothSession);
}
