/*
 * Fills the inherited AvailablePorts list, either from USB notifications on Windows or from one
 * scan of serial port names elsewhere, then marks the watcher loaded. On Windows the added and
 * removed callbacks turn each device into a Port with a COMn descriptor and integer vendor and
 * product IDs. Port equality on type, descriptor, vendor and product keeps duplicates out and lets
 * removal find the stored entry. Stop stops the notifier and clears the list, and Dispose also
 * disposes the notifier.
 */
using System.Globalization;
using System.IO.Ports;
using System.Runtime.InteropServices;
using Sylenix.IO.Ports.ComPort.Extensions;
using Sylenix.IO.Ports.ComPort.Interfaces;
using Sylenix.IO.Ports.ComPort.Internal;

namespace Sylenix.IO.Ports.ComPort
{
    /// <summary>
    /// Serial port watcher: on Windows it follows USB serial devices as they come and go; elsewhere
    /// it lists the serial port names present when started.
    /// </summary>
    public class DefaultPortWatcher : PortWatcher
    {
        /// <summary>
        /// The platform test every platform branch goes through.
        /// </summary>
        public static Func<OSPlatform, bool> IsOSPlatform { get; set; } = RuntimeInformation.IsOSPlatform;

        /// <summary>
        /// Created on the first Windows Start and reused by later Starts, so the handlers are
        /// attached once.
        /// </summary>
        private IUsbNotifier notifier;

        public override void Start()
        {
            if (IsOSPlatform(OSPlatform.Windows))
            {
                if (notifier == null)
                {
                    notifier = new WindowsUsbSerialNotifier();
                    notifier.UsbDeviceAdded += OnUsbDeviceAdded;
                    notifier.UsbDeviceRemoved += OnUsbDeviceRemoved;
                }

                notifier.Start();
            }
            else
            {
                // Each name serves as both name and descriptor, with IDs left at 0, for example
                // "/dev/ttyUSB0".
                foreach (var portName in SerialPort.GetPortNames())
                {
                    var port = new Port { Name = portName, Descriptor = portName };
                    if (!AvailablePorts.Contains(port))
                    {
                        AvailablePorts.Add(port);
                    }
                }
            }

            // The base setter raises Loaded only on a change from false to true, so a repeated
            // Start does not raise it again.
            IsLoaded = true;
        }

        public override void Stop()
        {
            notifier?.Stop();
            base.Stop();
        }

        public override void Dispose()
        {
            // base.Dispose runs Stop, which stops the notifier and clears the list before the
            // notifier is disposed.
            base.Dispose();
            notifier?.Dispose();
        }

        private static Port ToPort(SerialUsbDevice device)
        {
            // A device without a Windows COM port number gives null, which both handlers skip.
            if (!device.IsWindowsPort(out var portNumber))
            {
                return null;
            }

            // A null or non-hexadecimal ID leaves the value at 0; for example "0403" parses to
            // 1027.
            int.TryParse(device.VendorID, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var vendorId);
            int.TryParse(device.ProductID, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var productId);

            return new Port
            {
                Name = device.DeviceName,
                Descriptor = $"COM{portNumber}",
                VendorId = vendorId,
                ProductId = productId,
                Manufacturer = device.Vendor
            };
        }

        private void OnUsbDeviceAdded(SerialUsbDevice device)
        {
            var port = ToPort(device);
            if (port != null && !AvailablePorts.Contains(port))
            {
                AvailablePorts.Add(port);
            }
        }

        private void OnUsbDeviceRemoved(SerialUsbDevice device)
        {
            // A new Port is built for the removed device, and Remove finds the stored entry by
            // value equality, not by reference.
            var port = ToPort(device);
            if (port != null)
            {
                AvailablePorts.Remove(port);
            }
        }
    }
}
