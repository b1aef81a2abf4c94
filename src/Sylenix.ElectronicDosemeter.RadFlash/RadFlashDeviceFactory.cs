/*
 * Wraps a given Bluetooth session in a new RadFlashDevice, returned through the dosemeter factory
 * interface.
 */
using Sylenix.IO.Bluetooth;
using Sylenix.IO.Bluetooth.Interfaces;

namespace Sylenix.ElectronicDosemeter.RadFlash
{
	public class RadFlashDeviceFactory : IBluetoothDosemeterFactory
	{
		public IBluetoothDosemeter Create(IBluetoothSession bluetoothSession)
		{
			// Each call builds a fresh device; nothing is cached or shared between calls.
			return new RadFlashDevice(bluetoothSession);
		}
	}
}
