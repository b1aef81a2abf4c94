/*
 * Sends every configured RSSI configuration to each Bluetooth reader among the COM port devices.
 * It does this again whenever either the settings' configuration list or the device list changes.
 * Dispose detaches both handlers, so pushes stop after disposal.
 */
using BraviTra.Core.Ports;
using System;
using System.Linq;
using Sylenix.IO.Bluetooth.Interfaces;

namespace BraviTra.Core.Services;

public class RssiConfigurationSynchronizer : IDisposable
{
    private readonly Settings settings;

    private readonly ComPortDeviceSelector comPortDeviceSelector;

    public RssiConfigurationSynchronizer(ComPortDeviceSelector comPortDeviceSelector, Settings settings)
    {
        this.settings = settings;
        this.comPortDeviceSelector = comPortDeviceSelector;

        // Because invokeOnAttach is true on both attachments, the constructor runs the push twice,
        // once per subscription.
        settings.AttachPropertyChanged<Settings>(m => m.RssiConfigurations, SetRssiConfigurations, invokeOnAttach: true);
        comPortDeviceSelector.AttachPropertyChanged<ComPortDeviceSelector>(m => m.ComPortDevices, SetRssiConfigurations, invokeOnAttach: true);
    }

    public void Dispose()
    {
        comPortDeviceSelector.DetachPropertyChanged<ComPortDeviceSelector>(m => m.ComPortDevices, SetRssiConfigurations, true);
        settings.DetachPropertyChanged<Settings>(m => m.RssiConfigurations, SetRssiConfigurations, true);
    }

    private void SetRssiConfigurations() 
    {
        // A null configuration list skips the push entirely, and OfType ignores devices that are
        // not Bluetooth readers.
        if (settings.RssiConfigurations != null)
        {
            foreach (var reader in comPortDeviceSelector.ComPortDevices.OfType<IBluetoothReader>())
            {
                foreach (var rssiConfig in settings.RssiConfigurations)
                {
                    reader.SetRssiConfiguration(rssiConfig);
                }
            }
        }
    }
}
