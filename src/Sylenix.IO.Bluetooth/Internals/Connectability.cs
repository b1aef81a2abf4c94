namespace Sylenix.IO.Bluetooth.Internals;

/// <summary>
/// The default value is PoweredOffOrOutOfRange, so an unset field reads as unreachable.
/// </summary>
public enum Connectability
{
   /// <summary>
   /// A device is powered off or out of Bluetooth range.
   /// </summary>
   PoweredOffOrOutOfRange,

   /// <summary>
   /// A device is connected to another system.
   /// </summary>
   ConnectedToAnotherDevice,

   /// <summary>
   /// A device is advertising and can be connected to.
   /// </summary>
   IsConnectable
}
