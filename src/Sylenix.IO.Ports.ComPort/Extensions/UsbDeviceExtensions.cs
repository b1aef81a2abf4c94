/*
 * Copies each field of a Usb.Events UsbDevice one to one into a SerialUsbDevice, the same type
 * that ManagementBaseObjectExtensions builds from WMI objects.
 */
using Sylenix.IO.Ports.ComPort.Internal;

using Usb.Events;

namespace Sylenix.IO.Ports.ComPort.Extensions;

internal static class UsbDeviceExtensions
{
    /// <summary>
    /// Unlike the WMI conversion, this copies SerialNumber and keeps ProductID and VendorID as
    /// given.
    /// </summary>
    public static SerialUsbDevice ToSerialUsbDevice(this UsbDevice usbDevice)
    {
        var result = new SerialUsbDevice
        {
            DeviceName = usbDevice.DeviceName,
            Product = usbDevice.Product,
            ProductDescription = usbDevice.ProductDescription,
            Vendor = usbDevice.Vendor,
            VendorDescription = usbDevice.VendorDescription,
            DeviceSystemPath = usbDevice.DeviceSystemPath,
            ProductID = usbDevice.ProductID,
            SerialNumber = usbDevice.SerialNumber,
            VendorID = usbDevice.VendorID
        };

        return result;
    }
}
