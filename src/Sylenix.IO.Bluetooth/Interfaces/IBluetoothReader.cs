using Sylenix.ElectronicDosemeter;
using Sylenix.IO.Ports.ComPort;

namespace Sylenix.IO.Bluetooth.Interfaces;

/// <summary>
/// Builds a reader bound to the given port without naming a concrete reader type.
/// </summary>
public delegate IBluetoothReader BluetoothReaderFactory(Port port);

/// <summary>
/// Provides an asynchronous methods for interacting with a Bluetooth dosemeter reader.
/// </summary>
public interface IBluetoothReader : IElectronicDosemeterReader, IComPortDevice
{
   void SetRssiConfiguration(RssiFilterConfiguration rssiFilterConfiguration);
}
