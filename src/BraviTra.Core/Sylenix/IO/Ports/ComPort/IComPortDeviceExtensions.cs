/*
 * Chooses the COM port for a device type from a list of ports and the saved selections of both
 * device kinds. The requested type's selection is primary and the other kind's is secondary, so
 * one port is not handed to both devices unless the port supports multi-use. Manual mode looks the
 * port up by descriptor. Automatic mode scores every port for both kinds and resolves clashes
 * between the best matches, returning null when no port fits.
 */
using System.Linq;
using Sylenix.IO.Ports.ComPort.Extensions;
using BraviTra.Core;
using BraviTra.Core.Models.Settings;

namespace Sylenix.IO.Ports.ComPort
{
    public static class IComPortDeviceExtensions
    {
        public static Port GetConfiguredPort(this Port[] ports, DeviceType deviceType)
        {
            var primaryDeviceType = deviceType;
            // Reader pairs with Telemetry; every other type pairs with Reader and reads the
            // telemetry receiver selection as its own.
            var secondaryDeviceType = deviceType == DeviceType.Reader ? DeviceType.Telemetry : DeviceType.Reader;
            var primarySelection = primaryDeviceType == DeviceType.Reader
                ? Settings.Instance.EpdReaderSelection
                : Settings.Instance.TelemetryReceiverSelection;
            var secondarySelection = secondaryDeviceType == DeviceType.Reader
                ? Settings.Instance.EpdReaderSelection
                : Settings.Instance.TelemetryReceiverSelection;
            switch (primarySelection.Mode)
            {
                case DeviceSelectionMode.Disabled:
                    return null;
                case DeviceSelectionMode.Manual:
                    var manuallySelectedPort = ports.FirstOrDefault(m => m.Descriptor == primarySelection.PortNo);
                    // Mode is already Manual here, so this is true only when both devices are
                    // manually set to the same port number.
                    var isFullyDuplexManualSelection = primarySelection.Mode == secondarySelection.Mode && primarySelection.PortNo == secondarySelection.PortNo;
                    // A port missing from the list counts as not multi-use, but in that case null
                    // is returned either way.
                    var isMultiUseSupported = manuallySelectedPort?.IsMultiUseSupported == true;
                    if (isFullyDuplexManualSelection && !isMultiUseSupported)
                    {
                        return null;
                    }

                    return manuallySelectedPort;
                case DeviceSelectionMode.Automatic:
                default:
                    // Confidences are computed once per port and stored in an array, so the lazy
                    // orderings below re-sort this array and do not call GetConfidence again.
                    var portsWithConfidences = ports
                        .Select(m => new
                        {
                            Port = m,
                            PrimaryConfidence = m.GetConfidence(deviceType: primaryDeviceType),
                            SecondaryConfidence = m.GetConfidence(deviceType: secondaryDeviceType)
                        })
                        .ToArray();
                    // Zero confidence means no match and is dropped; the ordering is stable, so
                    // equal scores keep the order of the port list.
                    var primaryConfidences = portsWithConfidences
                        .Where(m => m.PrimaryConfidence != 0)
                        .OrderByDescending(m => m.PrimaryConfidence);
                    var secondaryConfidences = portsWithConfidences
                        .Where(m => m.SecondaryConfidence != 0)
                        .OrderByDescending(m => m.SecondaryConfidence);
                    var primaryConfidenceMatch = primaryConfidences.FirstOrDefault();
                    var secondaryConfidenceMatch = secondaryConfidences.FirstOrDefault();

                    if (primaryConfidenceMatch == null)
                    {
                        return null;
                    }

                    // No port looks like the other device, but a manual claim by it on the best
                    // port still blocks that port, even if it supports multi-use.
                    if (secondaryConfidenceMatch == null)
                    {
                        if (secondarySelection.Mode == DeviceSelectionMode.Manual
                            && secondarySelection.PortNo == primaryConfidenceMatch.Port.Descriptor)
                        {
                            return null;
                        }

                        return primaryConfidenceMatch.Port;
                    }

                    switch (secondarySelection.Mode)
                    {
                        case DeviceSelectionMode.Disabled:
                            return primaryConfidenceMatch.Port;
                        case DeviceSelectionMode.Manual:
                            // Walks ports by falling confidence and skips the manually claimed
                            // port unless it supports multi-use; gives null when nothing is left.
                            return primaryConfidences
                                .Select(m => m.Port)
                                .FirstOrDefault(m => m.IsMultiUseSupported || m.Descriptor != secondarySelection.PortNo);
                        case DeviceSelectionMode.Automatic:
                        default:
                            if (primaryConfidenceMatch.Port.IsMultiUseSupported)
                            {
                                return primaryConfidenceMatch.Port;
                            }

                            // Anonymous objects compare by their property values, so this is true
                            // when the same port is the top match for both devices.
                            var isConfidenceMatchFullyDuplex = Equals(primaryConfidenceMatch, secondaryConfidenceMatch);
                            if (!isConfidenceMatchFullyDuplex)
                            {
                                return primaryConfidenceMatch.Port;
                            }

                            // The conditional operator binds looser than ||, and multi-use ports
                            // have already returned, so Reader keeps a tied port while Telemetry
                            // needs a strictly higher score. For example, scores of 0.5 and 0.5 go
                            // to the reader.
                            var primaryConfidenceWinsTieBreak = primaryConfidenceMatch.Port.IsMultiUseSupported ||
                                primaryDeviceType == DeviceType.Reader
                                    ? primaryConfidenceMatch.PrimaryConfidence >= primaryConfidenceMatch.SecondaryConfidence
                                    : primaryConfidenceMatch.PrimaryConfidence > primaryConfidenceMatch.SecondaryConfidence;

                            if (primaryConfidenceWinsTieBreak)
                            {
                                return primaryConfidenceMatch.Port;
                            }

                            // The losing device falls back to its second-best port, or null if
                            // there is only one.
                            var nextPrimaryConfidenceMatch = primaryConfidences.ElementAtOrDefault(1);

                            return nextPrimaryConfidenceMatch?.Port;
                    }
            }
        }
    }
}
