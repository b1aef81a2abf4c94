/*
 * Advertisement whose device type is always RadFlash and whose dosemeter make is always Sun; the
 * serial and address go to the base.
 */
using Sylenix.ElectronicDosemeter;

namespace Sylenix.IO.Bluetooth.Advertisements.RadFlash;

public class RadFlashAdvertisement(String serialNumber, UInt64 bluetoothAddress) : BluetoothAdvertisement(serialNumber, bluetoothAddress)
{
   public override BluetoothDeviceType BluetoothDeviceType => BluetoothDeviceType.RadFlash;
   public override DosemeterMake       DosemeterMake       => DosemeterMake.Sun;
}
