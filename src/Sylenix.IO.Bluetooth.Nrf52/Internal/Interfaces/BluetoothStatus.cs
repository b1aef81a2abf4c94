/*
 * Names the states of Bluetooth activity, from Idle to Subscribed.
 */
namespace Sylenix.IO.Bluetooth.Nrf52.Internal.Interfaces;

public enum BluetoothStatus
{
    Idle,
    Scanning,
    Connecting,
    Pairing,
    Reading,
    Writing,
    Subscribed
}
