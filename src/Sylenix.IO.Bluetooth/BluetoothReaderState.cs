namespace Sylenix.IO.Bluetooth;

/// <summary>
/// Defines the BluetoothReader's current state.
/// </summary>
[Flags]
public enum BluetoothReaderState
{
   /// <summary>
   /// States combine as flags, e.g. InSession | InCommand is 6. Idle is zero, so test it by
   /// equality.
   /// </summary>
   Idle = 0,
   InDiscovery = 1 << 0,
   InSession = 1 << 1,
   InCommand = 1 << 2,
   InTelemetry = 1 << 3,

   // Other names the radio readers use.
   IN_COMMAND = InCommand,
   SESSION_STARTED = InSession,
   Connected = InSession
}
