/*
 * Bluetooth port bound to a BleuIoAdapter, adding nothing to BluetoothPort.
 */
using Plugin.BluetoothLE;
using BraviTra.ComPort.Bluetooth;

namespace BraviTra.Reader.Bluetooth.BleuIo;

public class BleuIoPort : BluetoothPort
{
    public BleuIoPort(BleuIoAdapter adapter) : base(adapter)
    {
    }
}
