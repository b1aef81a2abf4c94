/*
 * Device families an advertisement can report; None makes GetSensorType throw.
 */
namespace Sylenix.IO.Bluetooth;

public enum BluetoothDeviceType
{
   None,
   TruDose,
   RadEye,
   RadFlash
}
