// Stand-in for Usb.Events: the USB device record the port layer copies into its own SerialUsbDevice.
namespace Usb.Events
{
    public class UsbDevice
    {
        public string DeviceName { get; set; }
        public string DeviceSystemPath { get; set; }
        public string Product { get; set; }
        public string ProductDescription { get; set; }
        public string ProductID { get; set; }
        public string SerialNumber { get; set; }
        public string Vendor { get; set; }
        public string VendorDescription { get; set; }
        public string VendorID { get; set; }

        public override string ToString() => DeviceName;
    }
}
