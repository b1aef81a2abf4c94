using System.Collections.Generic;
using System.ComponentModel;

namespace Sylenix.IO.Bluetooth.Interfaces;

/// <summary>
/// Provides properties for <see cref="BluetoothReaderBase"/> configuration.
/// </summary>
public interface IBluetoothSettings : INotifyPropertyChanged
{
   /// <summary>
   /// Read-only view of the RSSI filter configurations that readers can be given.
   /// </summary>
   IReadOnlyCollection<RssiFilterConfiguration> RssiConfigurations { get; }
}
