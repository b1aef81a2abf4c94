/*
 * Scores how likely a port is to be each DeviceType by matching its USB vendor and product IDs,
 * manufacturer string or descriptor against fixed rules. GetConfidenceInternal scores one type in
 * isolation, and GetConfidence runs it for every DeviceType before deciding. The requested type's
 * score is zeroed when another type claims the port with full confidence. That veto does not apply
 * when the claim is from a Bluetooth or combined reader. The score is also zeroed when a required
 * reader type differs from the one the rule reported.
 */
using Sylenix.IO.Ports.ComPort.Resources;
using Sylenix.Logging;

using Microsoft.Extensions.Logging;


namespace Sylenix.IO.Ports.ComPort.Extensions;

/// <summary>
/// default(Confidence) serves as "no match": confidence 0, a null name and the default ReaderType.
/// </summary>
public struct Confidence
{
    public double ConfidenceValue { get; set; }

    public string PossibleDeviceName { get; set; }

    public ReaderType ReaderType { get; set; }
}

public static class PortExtensions
{
    /// <summary>
    /// A certain match for another device type with one of these reader types does not veto the
    /// requested type. A combined reader can therefore score for Telemetry even though it scores 1
    /// for Primary.
    /// </summary>
    private static readonly ReaderType[] MULTI_PURPOSE_READERS = [ReaderType.Bluetooth, ReaderType.CombinedReader];

    private static ILogger log => LogHelper.GetLogger<Port>();

    public static double GetConfidence(this Port port, DeviceType deviceType)
    {
        // Passing default gives a null ReaderType?, so no reader-type filter is applied.
        return port.GetConfidence(deviceType, default);
    }

    public static double GetConfidence(this Port port, DeviceType deviceType, ReaderType? readerType)
    {
        // Distinct drops enum members that share a value, which would otherwise make ToDictionary
        // throw on a duplicate key.
        var confidence = Enum.GetValues(typeof(DeviceType))
            .Cast<DeviceType>()
            .Distinct()
            .ToDictionary(m => m, m => port.GetConfidenceInternal(m));

        // Example: for 0x2886/0x8044 asked as Telemetry, Primary scores 1 but as a CombinedReader,
        // so the result is 0.94. For 0x403/0x6010 asked as Primary with ReaderType.InfraRed, the
        // rule reports NearField, so the result is 0.
        var result = confidence
            .Where(m => m.Key != deviceType)
            .Any(m => m.Value.ConfidenceValue == 1 && !MULTI_PURPOSE_READERS.Contains(m.Value.ReaderType)) || (readerType.HasValue && confidence[deviceType].ReaderType != readerType.Value)
                ? default
                : confidence[deviceType];

        // P0 formats the score as a whole percentage. When the result was zeroed, the logged
        // device name is null.
        log.Debug(m => m("{3:P0} confident that {0} is a {1} [{2}].", port.DisplayName, deviceType.ToDisplayString(), result.PossibleDeviceName, result.ConfidenceValue));

        return result.ConfidenceValue;
    }

    /// <summary>
    /// Each branch tests its rules in order and the first match wins. For Telemetry, 0x403/0x6001
    /// is therefore caught as Link2Usb at 0.9 before the broader vendor 0x403 rule at 0.5. Several
    /// Telemetry rules leave ReaderType at its default value.
    /// </summary>
    internal static Confidence GetConfidenceInternal(this Port port, DeviceType deviceType)
    {
        var result = new Confidence();

        switch (deviceType)
        {
            case DeviceType.Primary:
                {
                    if ((port.VendorId == 0xEBB && port.ProductId == 0x340) ||
                        (port.VendorId == 0x2886 && port.ProductId == 0x802F))
                    {
                        result.ConfidenceValue = 1;
                        result.PossibleDeviceName = LocalizedText.PossibleDeviceName_WhiteEpdReader;
                        result.ReaderType = ReaderType.InfraRed;
                    }
                    else if (port.VendorId == 0x2886 && port.ProductId == 0x8044)
                    {
                        result.ConfidenceValue = 1;
                        result.PossibleDeviceName = LocalizedText.PossibleDeviceName_CombinedReader;
                        result.ReaderType = ReaderType.CombinedReader;
                    }
                    else if (port.VendorId == 0x403 && port.ProductId == 0x6010)
                    {
                        result.ConfidenceValue = 1;
                        result.PossibleDeviceName = "LDM320";
                        result.ReaderType = ReaderType.NearField;
                    }
                    else if (port.VendorId == 0x4B4 && port.ProductId == 0x5500)
                    {
                        result.ConfidenceValue = 1;
                        result.PossibleDeviceName = "LDM220";
                        result.ReaderType = ReaderType.NearField;
                    }
                    else if (port.VendorId == 0x403 && port.ProductId == 0xDD90)
                    {
                        result.ConfidenceValue = 0.9;
                        result.PossibleDeviceName = LocalizedText.PossibleDeviceName_BlackEpdReader;
                        result.ReaderType = ReaderType.InfraRed;
                    }
                    else if (port.VendorId == 0x67B && (port.ProductId == 0x2303 || port.ProductId == 0x23A3))
                    {
                        result.ConfidenceValue = 0.9;
                        result.PossibleDeviceName = LocalizedText.PossibleDeviceName_GenericEpdReader;
                        result.ReaderType = ReaderType.InfraRed;
                    }
                    // Brimerel Fisher Scientific
                    else if ("Brimerel Fisher Scientific".Equals(port.Manufacturer, StringComparison.OrdinalIgnoreCase))
                    {
                        result.ConfidenceValue = 0.5;
                        result.PossibleDeviceName = LocalizedText.PossibleDeviceName_BlackEpdReader;
                        result.ReaderType = ReaderType.InfraRed;
                    }
                    else if (port.ProductId == 0x6002 && port.VendorId == 0x2DCF)
                    {
                        result.ConfidenceValue = 0.3;
                        result.PossibleDeviceName = "BleuIO";
                        result.ReaderType = ReaderType.Bluetooth;
                    }
                    else
                    {
                        result.ConfidenceValue = 0;
                        result.PossibleDeviceName = "";
                        result.ReaderType = ReaderType.Unknown;
                    }
                }
                break;
            case DeviceType.Telemetry:
                {
                    if (port.VendorId == 0x483 && port.ProductId == 0xA22B)
                    {
                        result.ConfidenceValue = 1;
                        result.PossibleDeviceName = "LTS";
                    }
                    else if (port.ProductId == 0x6002 && port.VendorId == 0x2DCF)
                    {
                        result.ConfidenceValue = 0.95;
                        result.PossibleDeviceName = "BleuIO";
                        result.ReaderType = ReaderType.Bluetooth;
                    }
                    else if (port.VendorId == 0x2886 && port.ProductId == 0x8044)
                    {
                        result.ConfidenceValue = 0.94;
                        result.PossibleDeviceName = LocalizedText.PossibleDeviceName_CombinedReader;
                        result.ReaderType = ReaderType.CombinedReader;
                    }
                    else if (port.VendorId == 0x403 && port.ProductId == 0x6001)
                    {
                        result.ConfidenceValue = 0.9;
                        result.PossibleDeviceName = "Link2Usb";
                    }
                    else if (port.Descriptor == "COM0" && port.ProductId == 0xBBBB)
                    {
                        result.ConfidenceValue = 0.75;
                        result.PossibleDeviceName = "Bluetooth";
                    }
                    else if (port.VendorId == 0x403 || "FTDI".Equals(port.Manufacturer, StringComparison.OrdinalIgnoreCase))
                    {
                        result.ConfidenceValue = 0.5;
                        result.PossibleDeviceName = "FTDI";
                    }
                    else
                    {
                        // Telemetry never scores 0: any port that matches no rule still gets 0.25.
                        result.ConfidenceValue = 0.25;
                        result.PossibleDeviceName = "";
                    }
                }
                break;
            // Every other DeviceType scores 0 for every port.
            default:
                result.ConfidenceValue = 0;
                result.PossibleDeviceName = "";
                result.ReaderType = ReaderType.Unknown;
                break;
        }

        return result;
    }
}
