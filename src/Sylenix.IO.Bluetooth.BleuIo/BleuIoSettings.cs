/*
 * Radio settings with a change-notification event and an RSSI filter list that starts out empty.
 */
using Sylenix.IO.Bluetooth.Interfaces;

using System.ComponentModel;

namespace Sylenix.IO.Bluetooth.BleuIo;

public class BleuIoSettings : IBluetoothSettings
{
    public event PropertyChangedEventHandler? PropertyChanged;

    public IReadOnlyCollection<RssiFilterConfiguration> RssiConfigurations { get; } = [];
}
