/*
 * Base class for parsers that each try to recognise one kind of device's advertisement in a scan
 * result.
 */
using BraviTra.Reader.Bluetooth.Interfaces;

namespace Sylenix.IO.Bluetooth.Advertisements;

public abstract class BluetoothAdvertisementParser
{
   public abstract Boolean TryParse(IBluetoothScanResult scanResult, out BluetoothAdvertisement advertisement);
}
