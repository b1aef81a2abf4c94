namespace Sylenix.IO.Bluetooth.Interfaces;

/// <summary>
/// Provides Bluetooth operations for a connected Bluetooth device.
/// </summary>
public interface IBluetoothSession : IDisposable, IBluetoothAddressable
{
   /// <summary>
   /// Gets the unique ID of the Reader (bus) that is connected to this device.
   /// </summary>
   Guid ReaderId { get; }

   /// <summary>
   /// Gets the serial number of this device.
   /// </summary>
   String SerialNumber { get; }

   /// <summary>
   /// Reads characteristic data from the device.
   /// </summary>
   /// <param name="serviceId"></param>
   /// <param name="characteristicId"></param>
   /// <param name="cancellationToken"></param>
   /// <returns></returns>
   Task<Byte[]> ReadCharacteristicData(Guid              serviceId
                                       , Guid            characteristicId
                                       , CancellationToken cancellationToken);

   /// <summary>
   /// Writes the specified bytes to a characteristic.
   /// </summary>
   /// <param name="serviceId"></param>
   /// <param name="characteristicId"></param>
   /// <param name="value"></param>
   /// <param name="cancellationToken"></param>
   /// <returns></returns>
   Task<Boolean> WriteCharacteristicData(Guid        serviceId
                                         , Guid      characteristicId
                                         , Byte[]    value
                                         , CancellationToken cancellationToken);

   /// <summary>
   /// Subscribes to receiving notifications for the specified characteristic.
   /// </summary>
   /// <param name="serviceId"></param>
   /// <param name="characteristicId"></param>
   /// <param name="onDataReceived">Called when a message is received. If the method is true, the message was intended for that characteristic and is no longer being monitored</param>
   /// <param name="cancellationToken"></param>
   /// <returns></returns>
   Task<Boolean>
      SubscribeToCharacteristic(Guid                 serviceId
                                , Guid               characteristicId
                                , Func<Byte[], Boolean> onDataReceived
                                , CancellationToken cancellationToken);

   /// <summary>
   /// Writes and receives expected data in response from the device.
   /// </summary>
   /// <param name="serviceId"></param>
   /// <param name="characteristicId"></param>
   /// <param name="message"></param>
   /// <param name="onDataReceived">Called when a message is received. If the method is true, the message was intended for that characteristic and is no longer being monitored</param>
   /// <param name="cancellationToken"></param>
   /// <returns></returns>
   Task<Boolean> SubscribeAndWriteToCharacteristic(Guid serviceId
                                                   , Guid characteristicId
                                                   , Byte[] message
                                                   , Func<Byte[], Boolean> onDataReceived
                                                   , CancellationToken cancellationToken);

   /// <summary>
   /// Attempts to pair with the device.
   /// </summary>
   /// <param name="pin">PIN or passkey</param>
   /// <param name="cancellationToken"></param>
   /// <returns><c>true</c> if the connection has succeeded.</returns>
   Task<Boolean> PairAsync(String pin, CancellationToken cancellationToken);

   /// <summary>
   /// Connects to the specified Bluetooth device.
   /// </summary>
   /// <param name="cancellationToken"></param>
   /// <returns></returns>
   Task<Boolean> Connect(CancellationToken cancellationToken);
}
