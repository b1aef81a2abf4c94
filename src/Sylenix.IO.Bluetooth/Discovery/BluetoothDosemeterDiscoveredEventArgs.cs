/*
 * Event data for a dosemeter found over Bluetooth, wrapping its connection info in the base
 * discovery arguments; its text form is the RadFlash prefix followed by the serial number.
 */
using Sylenix.ElectronicDosemeter.Discovery;

namespace Sylenix.IO.Bluetooth.Discovery
{
    public class BluetoothDosemeterDiscoveredEventArgs : DosemeterDiscoveredEventArgs<BluetoothConnectionInfo>
    {
        public BluetoothDosemeterDiscoveredEventArgs(BluetoothConnectionInfo connectionInfo)
            : base(connectionInfo)
        {
        }

        public override string ToString()
        {
            return "RadFlash/" + SerialNo;
        }
    }
}
