/*
 * Classifies WMI Plug and Play objects and turns them into SerialUsbDevice values.
 * IsSerialPnpEntity compares the object's ClassGuid property with SERIAL_CLASS_ID.
 * GetSerialUsbDevice flattens all properties into a name-to-string map. It fills the device from
 * Name, Manufacturer, Description and DeviceID, and GetDeviceIdPart pulls the hexadecimal VID and
 * PID tokens out of the DeviceID. A token that is absent or unparsable becomes 0, and a failed
 * parse is also logged as a warning.
 */
#pragma warning disable CA1416
using Sylenix.IO.Ports.ComPort.Internal;
using Sylenix.Logging;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Management;

namespace Sylenix.IO.Ports.ComPort.Extensions;

internal static class ManagementBaseObjectExtensions
{
    /// <summary>
    /// The same GUID is used in the WMI queries of WindowsUsbSerialNotifier, so those queries and
    /// IsSerialPnpEntity select the same class of entity.
    /// </summary>
    internal static readonly Guid SERIAL_CLASS_ID = new Guid("4d36e978-e325-11ce-bfc1-08002be10318");

    private static ILogger log => LogHelper.GetLogger<ManagementBaseObject>();

    public static bool IsSerialPnpEntity(this ManagementBaseObject pnpEntity)
    {
        // A missing or null ClassGuid gives false, but a non-null value that is not in a GUID
        // format makes the Guid constructor throw FormatException instead.
        var result = pnpEntity.Properties.Cast<PropertyData>().Any(m => m.Name == "ClassGuid" && m.Value != null && new Guid(m.Value.ToString()).Equals(SERIAL_CLASS_ID));
        return result;
    }

    public static SerialUsbDevice GetSerialUsbDevice(this ManagementBaseObject pnpEntity)
    {
        // Null property values become null strings, and GetValueOrDefault below returns null for
        // any name the object lacks.
        var properties = pnpEntity.Properties.Cast<PropertyData>().ToDictionary(m => m.Name, m => m.Value?.ToString());

        var deviceName = properties.GetValueOrDefault("Name");
        var manufacturer = properties.GetValueOrDefault("Manufacturer");
        var deviceId = properties.GetValueOrDefault("DeviceID");
        // Example: DeviceID "USB\VID_0403&PID_6001\A1" splits into [USB, VID, 0403, PID, 6001,
        // A1], so PID resolves to 0x6001 and VID to 0x403.
        var productId = GetDeviceIdPart(deviceId, "PID");
        var vendorId = GetDeviceIdPart(deviceId, "VID");
        var description = properties.GetValueOrDefault("Description");

        var result = new SerialUsbDevice
        {
            DeviceSystemPath = deviceId,
            DeviceName = deviceName,
            ProductID = productId.ToString("X2"),
            VendorID = vendorId.ToString("X2"),
            Vendor = manufacturer,
            VendorDescription = manufacturer,
            Product = description,
            ProductDescription = description
        };

        return result;
    }

    private static uint GetDeviceIdPart(string deviceId, string partName)
    {
        uint result = 0;

        if (!string.IsNullOrEmpty(deviceId))
        {
            // Splitting on all of these separators makes "VID" and "PID" stand as separate tokens,
            // with each value in the token right after them.
            var parts = deviceId.Split(["\\", "|", "&", "_", "+", "#"], StringSplitOptions.None);
            var vidPartIndex = Array.IndexOf(parts, partName);

            if (vidPartIndex > -1)
            {
                var vidValue = parts[vidPartIndex + 1];

                // On failure TryParse sets result back to 0. HexNumber does not accept a "0x"
                // prefix.
                if (!uint.TryParse(vidValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result))
                {
                    log.Warn(m => m("Failed to parse {0} from {1}", partName, deviceId));
                }
            }
        }

        return result;
    }
}
#pragma warning restore CA1416
