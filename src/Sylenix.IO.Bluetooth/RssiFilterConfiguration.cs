/*
 * Holds per-sensor-type RSSI calibration: the signal level expected at one metre and at contact,
 * keyed by SensorTypeId, and each setter raises change notification through SetProperty. Default
 * is one shared mutable instance, so changing its properties affects every caller that falls back
 * to it.
 */
using System;
using Sylenix.CS.Models;

namespace Sylenix.IO.Bluetooth
{
    public class RssiFilterConfiguration : NotifyPropertyChanged
    {
        public static RssiFilterConfiguration Default { get; } = new RssiFilterConfiguration
        {
            OneMeterPowerLevel = -38,
            ContactPowerLevel = -13,
        };

        private Guid sensorTypeId;

        public Guid SensorTypeId
        {
            get => sensorTypeId;
            set => SetProperty(ref sensorTypeId, value);
        }

        private int contactPowerLevel;

        public int ContactPowerLevel
        {
            get => contactPowerLevel;
            set => SetProperty(ref contactPowerLevel, value);
        }

        private int oneMeterPowerLevel;

        public int OneMeterPowerLevel
        {
            get => oneMeterPowerLevel;
            set => SetProperty(ref oneMeterPowerLevel, value);
        }
    }
}
