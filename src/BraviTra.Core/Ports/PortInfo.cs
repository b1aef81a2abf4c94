/*
 * Pairs a port with the type of device found on it and turns that type into help text. The type is
 * matched against the reader kinds checked below, the first matching branch picks one sensor type,
 * and that type's display name is put into the localized help-text format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sylenix;
using Sylenix.IO.Ports.ComPort;
using Sylenix.Linq;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Dmc;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.RadFlash;
using BraviTra.Core.Resources;
using Sylenix.IO.Bluetooth.Interfaces;

namespace BraviTra.Core.Ports
{
    public class PortInfo
    {
        public PortInfo(Port port, Type deviceType)
        {
            Port = port;
            DeviceType = deviceType;
        }

        public Port Port { get; }

        /// <summary>
        /// Null when the probe built no device for the port; HelpText is then empty.
        /// </summary>
        public Type DeviceType { get; }

        public string DisplayName => Port.DisplayName;

        public string HelpText
        {
            get
            {
                var helpText = string.Empty;

                var presentableSensorTypes = new List<SensorType>();

                if (DeviceType != null)
                {
                    // Branches are tried in order, and each adds the first entry of that sensor
                    // type's SensorTypes, so at most one name is added.
                    if (DeviceType.Is<IBluetoothReader>())
                    {
                        presentableSensorTypes.Add(new RadFlashSensorType().SensorTypes[0]);
                    }

                    else if (DeviceType.Is<Sylenix.EpdReader.Serial.SerialEpdReader>())
                    {
                        presentableSensorTypes.Add(new EpdSensorType().SensorTypes[0]);
                    }

                    else if (DeviceType.Is<Sylenix.ElectronicDosemeter.Dmc.DmcReader>() || DeviceType.Is<Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Dmc2000Reader>())
                    {
                        presentableSensorTypes.Add(new DmcSensorType().SensorTypes[0]);
                    }
                }

                // An unmatched or null device type leaves the list empty, so the help text stays
                // an empty string.
                if (presentableSensorTypes.Count > 0)
                {
                    var sensorTypeNames = presentableSensorTypes
                        .Select(m => m.DisplayName)
                        .StringJoin(", ", " & ");

                    helpText = string.Format(LocalizedText.PortInfo_HelpText_Format, sensorTypeNames);
                }

                return helpText;
            }
        }
    }
}
