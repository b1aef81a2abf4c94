namespace Sylenix.IO.Bluetooth.Nrf52.Internal.Interfaces;

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Sylenix.IO.Bluetooth.Interfaces;

/// <summary>
/// Devices are addressed by byte lists rather than strings, and every call takes a cancellation
/// token.
/// </summary>
interface IMessagingInterop:IDisposable, IBluetoothConnectability
{
    /// <summary>
    /// No result is returned, so a reset gives no confirmation of its own.
    /// </summary>
    Task  ResetDevice(CancellationToken cancellationToken);
    /// <summary>
    /// No image is passed in here, so the firmware source is whatever the implementation supplies.
    /// </summary>
    Task  UpgradeFirmware(CancellationToken cancellationToken);

    /// <summary>
    /// Request the top level device status
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task<DeviceStatus> GetDeviceStatus(CancellationToken cancellationToken);

    /// <summary>
    /// Enables the logging level
    /// </summary>
    /// <param name="logLevel"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task                    EnableLogging(LogLevel              logLevel,         CancellationToken cancellationToken);

    /// <summary>
    /// Enables messaging via Json format rather than Messagepack format
    /// This can be helpful for debugging messaging issues
    /// </summary>
    /// <param name="enable"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task                    EnableJsonMessaging(bool            enable,           CancellationToken cancellationToken);

    /// <summary>
    /// Starts a device scan of Bluetooth devices
    /// </summary>
    /// <param name="filterAddress"></param>
    /// <param name="rssiFilter"></param>
    /// <param name="scanFilters"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task                    StartScan(List<byte>        filterAddress,    uint              rssiFilter, List<MessagingInterop.ScanFilter> scanFilters, CancellationToken cancellationToken);

    /// <summary>
    /// Stops the device scan mode
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task    StopScan(CancellationToken cancellationToken);

    /// <summary>
    /// Connects to the device at the specified address
    /// </summary>
    /// <param name="address"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task<bool> Connect(List<byte>     address, CancellationToken cancellationToken);

    /// <summary>
    /// Attempt to pair with the device at the specified address, after a successful connection
    /// </summary>
    /// <param name="address"></param>
    /// <param name="pin"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task<bool>   Pair(List<byte>      address, string pin, CancellationToken cancellationToken);

    /// <summary>
    /// Reads the value from the device at the specified address
    /// </summary>
    /// <param name="address"></param>
    /// <param name="serviceId"></param>
    /// <param name="characteristicId"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task<byte[]> ReadCharacteristic(List<byte>  address, string serviceId, string characteristicId, CancellationToken cancellationToken);

    /// <summary>
    /// Write the value and wait for response confirmation
    /// </summary>
    /// <param name="address"></param>
    /// <param name="serviceId"></param>
    /// <param name="characteristicId"></param>
    /// <param name="message"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task<bool>   WriteCharacteristic(List<byte> address, string serviceId, string characteristicId, ImmutableArray<byte> message, CancellationToken cancellationToken);

    /// <summary>
    /// Subscribe to updates on the Characteristic
    /// </summary>
    /// <param name="address"></param>
    /// <param name="serviceId"></param>
    /// <param name="characteristicId"></param>
    /// <param name="message"></param>
    /// <param name="onResponseReceived"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task<bool>   SubscribeCharacteristic(List<byte> address, string serviceId, string characteristicId, ImmutableArray<byte> message, Func<RpcResponse, bool> onResponseReceived, CancellationToken cancellationToken);

    /// <summary>
    /// Stop receiving updates on a specific Characteristic
    /// </summary>
    /// <param name="address"></param>
    /// <param name="serviceId"></param>
    /// <param name="characteristicId"></param>
    /// <param name="cancellationToken"></param>
    Task<bool>             UnsubscribeCharacteristic(List<byte> address, string serviceId, string characteristicId, CancellationToken cancellationToken);
    
    /// <summary>
    /// Disconnect from all devices
    /// </summary>
    /// <returns></returns>
    Task DisconnectAll(CancellationToken cancellationToken);
}
