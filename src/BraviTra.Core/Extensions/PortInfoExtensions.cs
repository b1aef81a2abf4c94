/*
 * Picks the serial ports the EPD reader should use, based on the settings singleton and the
 * detected port list. The mode of the EPD reader selection sets the path: disabled gives nothing,
 * manual takes the configured port numbers, and automatic ranks ports by detection confidence for
 * each reader kind. Several paths also check the telemetry receiver selection and drop a port it
 * claims, unless that port supports multiple users. The queries built in each branch are lazy and
 * run once, when the result is turned into an array at the end.
 */
using Sylenix.IO.Ports.ComPort;
using Sylenix.IO.Ports.ComPort.Extensions;
using Sylenix.Linq;
using BraviTra.Core.Models.Settings;
using BraviTra.Core.Ports;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraviTra.Core.Extensions
{
    public static class PortInfoExtensions
    {
        /// <summary>
        /// Returns a new array, which is empty when reader selection is disabled or no port
        /// qualifies.
        /// </summary>
        public static IReadOnlyCollection<Port> GetConfiguredReaderPorts(this PortInfo[] portInfos)
        {
            var readerDeviceType = DeviceType.Epd;
            var telemetryDeviceType = DeviceType.Telemetry;
            var epdReaderSelection = Settings.Instance.EpdReaderSelection;
            var telemetrySelection = Settings.Instance.TelemetryReceiverSelection;

            IEnumerable<Port> ports;

            switch (epdReaderSelection.Mode)
            {
                case DeviceSelectionMode.Disabled:
                    ports = new List<Port>();
                    break;

                case DeviceSelectionMode.Manual:
                    // Keeps only detected ports whose descriptor is in the configured list.
                    // Configured numbers with no detected port are skipped, and the output follows
                    // detection order.
                    var portsSelected = portInfos.Select((m) => m.Port)
                                       .Where((m) => epdReaderSelection.PortNos.Contains(m.Descriptor))
                                       .ToList();

                    // Null when the telemetry port number is not among the selected reader ports.
                    var telemetryReaderPort = portsSelected.FirstOrDefault((m) => m.Descriptor == telemetrySelection.PortNo);

                    // The telemetry port is dropped only when both selections are manual, it was
                    // found among the selected ports, and it cannot be shared.
                    var removeTelemetryPortFromReaderPorts = epdReaderSelection.Mode == telemetrySelection.Mode
                                                             && telemetryReaderPort != null
                                                             && !telemetryReaderPort.IsMultiUseSupported;

                    if (removeTelemetryPortFromReaderPorts)
                    {
                        ports = portsSelected.Except(new[] { telemetryReaderPort! });
                    }
                    else
                    {
                        ports = portsSelected;
                    }
                    break;

                case DeviceSelectionMode.Automatic:
                default:
                    var portTypes = portInfos.Select((m) => new
                                                     {
                                                         Port = m.Port,
                                                         DeviceType = m.DeviceType,
                                                         ReaderType = m.Port.GetReaderType()
                                                     }).ToList();

                    // If any port already reports itself as a telemetry reader, only those ports
                    // are returned and confidence ranking is skipped.
                    if (portTypes.Any((m)  => m.ReaderType == ReaderType.Telemetry))
                    {
                        ports = portTypes.Where((m) => m.ReaderType == ReaderType.Telemetry).Select((m) => m.Port);
                        break;
                    }

                    // Computes five scores per port: one for each of three EPD reader kinds, an
                    // overall EPD score and a telemetry score. The array keeps the five orderings
                    // below from querying each port again.
                    var confidences = portInfos.Select((m) => new
                                               {
                                                   Port = m.Port,
                                                   InfraRedReaderConfidence = m.Port.GetConfidence(readerDeviceType, ReaderType.InfraRed),
                                                   BluetoothReaderConfidence = m.Port.GetConfidence(readerDeviceType, ReaderType.Bluetooth),
                                                   NearFieldReaderConfidence = m.Port.GetConfidence(readerDeviceType, ReaderType.NearField),
                                                   PrimaryConfidence = m.Port.GetConfidence(readerDeviceType),
                                                   TelemetryConfidence = m.Port.GetConfidence(telemetryDeviceType)
                                               }).ToArray();
                    
                    // A zero score means the port is not a candidate for that role. Each list is
                    // ranked best first, so FirstOrDefault gives the strongest port or null.
                    var primaryConfidences = confidences.Where((m) => m.PrimaryConfidence != 0).OrderByDescending((m) => m.PrimaryConfidence);
                    var telemetryConfidences = confidences.Where((m) => m.TelemetryConfidence != 0).OrderByDescending((m) => m.TelemetryConfidence);
                    var infraRedConfidences = confidences.Where((m) => m.InfraRedReaderConfidence != 0).OrderByDescending((m) => m.InfraRedReaderConfidence);
                    var nearFieldConfidences = confidences.Where((m) => m.NearFieldReaderConfidence != 0).OrderByDescending((m) => m.NearFieldReaderConfidence);
                    var bluetoothConfidences = confidences.Where((m) => m.BluetoothReaderConfidence != 0).OrderByDescending((m) => m.BluetoothReaderConfidence);

                    var primary = primaryConfidences.FirstOrDefault();
                    var telemetry = telemetryConfidences.FirstOrDefault();
                    var infraRed = infraRedConfidences.FirstOrDefault();
                    var nearField = nearFieldConfidences.FirstOrDefault();
                    var bluetooth = bluetoothConfidences.FirstOrDefault();
                    // Holds the best port for each reader kind, in the order infrared, near field,
                    // Bluetooth. Missing kinds are filtered out, and a port that wins two kinds
                    // appears twice.
                    var readerPortsConfidenceDescending = new List<Port> { infraRed?.Port, nearField?.Port, bluetooth?.Port }.Where((m) => m != null);
                    // If no port has a nonzero overall EPD score, nothing is returned, even when a
                    // per-kind score was nonzero.
                    if (primary is null)
                    {
                        ports = new List<Port>();
                        break;
                    }
                    // No port looks like a telemetry receiver, so the only possible conflict is a
                    // manually chosen telemetry port number. The port returned through
                    // telemetryPort is removed from the reader ports.
                    if (telemetry is null)
                    {
                        if (telemetrySelection.Mode == DeviceSelectionMode.Manual && readerPortsConfidenceDescending.Any((m) => m.Descriptor == telemetrySelection.PortNo, out var telemetryPort))
                        {
                            ports = readerPortsConfidenceDescending.Except(new[] { telemetryPort });
                        }
                        else
                        {
                            ports = readerPortsConfidenceDescending;
                        }
                        break;
                    }

                    // With telemetry disabled, no port has to be shared.
                    if (telemetrySelection.Mode == DeviceSelectionMode.Disabled)
                    {
                        ports = readerPortsConfidenceDescending;
                        break;
                    }
                    if (telemetrySelection.Mode == DeviceSelectionMode.Manual)
                    {
                        // A port matching the manual telemetry number stays only if it supports
                        // multiple users. For example, reader ports A and B with telemetry set to
                        // B, and no multi-use support, keep only A.
                        ports = readerPortsConfidenceDescending.Where((m) => m.IsMultiUseSupported || m.Descriptor != telemetrySelection.PortNo);
                        break;
                    }
                    // The remaining case is automatic telemetry selection or any other mode. When
                    // every reader port can be shared, there is no conflict.
                    if (readerPortsConfidenceDescending.All((m) => m.IsMultiUseSupported))
                    {
                        ports = readerPortsConfidenceDescending;
                        break;
                    }
                    // The best telemetry port is not one of the reader ports, so nothing
                    // conflicts.
                    if (!readerPortsConfidenceDescending.Contains(telemetry.Port))
                    {
                        ports = readerPortsConfidenceDescending;
                        break;
                    }

                    // For each kind, keep the top port when its reader score is at least its
                    // telemetry score; otherwise fall back to the second-ranked port of that kind,
                    // or to nothing. For example, a top infrared port scoring 40 for infrared and
                    // 60 for telemetry gives way to the next infrared port. A kind with no
                    // candidate compares null to null, which is false, and ElementAtOrDefault(1)
                    // then gives null.
                    var finalList = new[]
                    {
                        (infraRed?.InfraRedReaderConfidence >= infraRed?.TelemetryConfidence) ? infraRed?.Port : infraRedConfidences.ElementAtOrDefault(1)?.Port,
                        (nearField?.NearFieldReaderConfidence >= nearField?.TelemetryConfidence) ? nearField?.Port : nearFieldConfidences.ElementAtOrDefault(1)?.Port,
                        (bluetooth?.BluetoothReaderConfidence >= bluetooth?.TelemetryConfidence) ? bluetooth?.Port : bluetoothConfidences.ElementAtOrDefault(1)?.Port
                    }.Where((m) => m != null);
                    ports = finalList;

                    break;
            }

            // Runs the lazy queries built above and copies the result.
            return ports.ToArray();
        }
    }
}
