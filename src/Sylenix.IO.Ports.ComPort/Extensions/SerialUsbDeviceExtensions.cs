/*
 * Decides which operating system's port a SerialUsbDevice stands for, checking the platform
 * through DefaultPortWatcher.IsOSPlatform. Linux ports are recognised from the /dev/tty device
 * name, and Windows ports from a COM number in the name. macOS ports are found by polling
 * SerialPort.GetPortNames for up to one second, looking for a /dev/tty. entry that matches the
 * identifier or a number taken from the system path. The macOS check blocks the calling thread
 * while it polls.
 */
using Sylenix.IO.Ports.ComPort.Internal;
using Sylenix.Logging;

using Microsoft.Extensions.Logging;

using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;

using Usb.Events;

namespace Sylenix.IO.Ports.ComPort.Extensions;

internal static class SerialUsbDeviceExtensions
{
    /// <summary>
    /// This is the upper limit on how long IsMacPort keeps polling before it returns false.
    /// </summary>
    private static readonly TimeSpan MAC_PORT_TIMEOUT = TimeSpan.FromMilliseconds(1000);

    /// <summary>
    /// Only the first match is used; for example "USB Serial Port (COM12)" yields 12.
    /// </summary>
    private const string COM_PORT_REGEX = @"COM(\d+)";

    private static ILogger log => LogHelper.GetLogger<UsbDevice>();

    /// <summary>
    /// The system path serves as the identifier, so it is null when the path is null.
    /// </summary>
    public static string GetUniqueIdentifier(this SerialUsbDevice usbDevice)
    {
        return usbDevice.DeviceSystemPath;
    }

    public static bool IsLinuxPort(this SerialUsbDevice usbDevice)
    {
        // The name must start with /dev/tty and ProductID must be non-empty.
        var result = DefaultPortWatcher.IsOSPlatform.Invoke(OSPlatform.Linux) && usbDevice.DeviceName.StartsWith("/dev/tty") && !string.IsNullOrEmpty(usbDevice.ProductID);
        return result;
    }

    public static bool IsWindowsPort(this SerialUsbDevice usbDevice, out ushort windowsPortNumber)
    {
        bool result = false;
        windowsPortNumber = 0;

        if (DefaultPortWatcher.IsOSPlatform.Invoke(OSPlatform.Windows))
        {
            var match = Regex.Match(usbDevice.DeviceName, COM_PORT_REGEX);

            // A name without COM digits leaves group 1 empty or missing, so the parse below fails
            // and the method returns false.
            var portNumber = match?.Groups
                .Cast<Group>()
                .ElementAtOrDefault(1)?.Value;

            // A number above 65535, such as COM70000, also fails the parse, and windowsPortNumber
            // is 0 on any failure.
            result = ushort.TryParse(portNumber, out windowsPortNumber);
        }

        return result;
    }

    public static bool IsMacPort(this SerialUsbDevice usbDevice, string uniqueIdentifier, out string[] macPortPath)
    {
        var isMacSerial = false;
        macPortPath = null;

        if (DefaultPortWatcher.IsOSPlatform.Invoke(OSPlatform.OSX) && !string.IsNullOrEmpty(uniqueIdentifier))
        {
            // {int} is the systemId, which is the last part of DeviceSystemPath following the "@{int}" sequence, without its trailing zeros
            // If the "@{int}" part is missing, we just search by uniqueIdentifier.
            // For example: HID-PCI_1022&DEVICE_149C&SUBSYS_149C1043&REV_00@14/XHC1@14200000/USB2.0-Hub@14200000/USB2.0-Hub@14240000/JWIN_CoolLED_PPD19L@14243000/CDC-Control@14243100
            // The DeviceSystemPath is composed of parts and splitted with the "/" character
            // We need the last part which is:
            // CDC-Control@14243100

            // Convert the @SystemId to a int to search for
            int systemId = 0;
            // Using the path above, "CDC-Control@14243100" trims to 142431, which is then looked
            // for as "usbmodem1424310" or "usbserial-1424310". A path with no "@" does not parse,
            // so only the uniqueIdentifier test applies.
            var rawSystemId = usbDevice.DeviceSystemPath.Split("@").LastOrDefault();
            var hasSystemId = int.TryParse(rawSystemId?.TrimEnd('0').ToString(), out systemId);

            // The source cancels itself after MAC_PORT_TIMEOUT. The registration logs once when
            // that happens, and both are disposed when the method returns.
            using var tcs = new CancellationTokenSource(MAC_PORT_TIMEOUT);

            using var tcsr = tcs.Token.Register(() =>
            {
                log.Debug(m => m("The operation timed out after {0} trying to determine the MAC serial from {1}.", MAC_PORT_TIMEOUT.ToFriendlyString("0"), usbDevice));
            });

            // The loop re-reads the port list every 10 ms until a name matches or the timeout
            // passes.
            while (!tcs.IsCancellationRequested && !isMacSerial)
            {
                macPortPath = SerialPort.GetPortNames()
                    .Where(m =>
                    {
                        if (m.StartsWith("/dev/tty."))
                        {
                            if (m.Contains(uniqueIdentifier, StringComparison.InvariantCultureIgnoreCase))
                            {
                                return true;
                            }

                            if (hasSystemId && m.Contains($"usbmodem{systemId}0"))
                            {
                                return true;
                            }

                            // The serial-number test runs only when a system ID was parsed.
                            if (hasSystemId && m.Contains($"usbmodem{usbDevice.SerialNumber}"))
                            {
                                return true;
                            }

                            if (hasSystemId && m.Contains($"usbserial-{systemId}0"))
                            {
                                return true;
                            }
                        }

                        return false;
                    })
                    .ToArray();

                // A timeout leaves macPortPath as an empty array rather than null, and a success
                // may list several paths.
                isMacSerial = macPortPath.Any();

                if (!tcs.IsCancellationRequested && !isMacSerial)
                {
                    Thread.Sleep(10);
                }
            }
        }

        return isMacSerial;
    }
}
