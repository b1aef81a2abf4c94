/*
 * Picks the RSSI filter settings for a sensor type: the first configuration whose id matches, or
 * the shared Default when the list is null or nothing matches.
 */
using System;
using System.Linq;

namespace Sylenix.IO.Bluetooth.Extensions
{
    public static class BluetoothSettingsExtensions
    {
        public static RssiFilterConfiguration GetRssiFilterConfiguration(this Interfaces.IBluetoothSettings settings, Guid sensorTypeId)
        {
            var rssiConfigurationForDevice = settings.RssiConfigurations?.FirstOrDefault(a => a.SensorTypeId == sensorTypeId);
            var result = rssiConfigurationForDevice ?? RssiFilterConfiguration.Default;
            return result;
        }
    }
}
