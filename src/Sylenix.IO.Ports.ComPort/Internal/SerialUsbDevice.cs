namespace Sylenix.IO.Ports.ComPort.Internal;

/// <summary>
/// A serial USB device as a notifier reports it; IDs are hexadecimal text, for example "0403".
/// </summary>
public class SerialUsbDevice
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

    public override string ToString() => $"{DeviceName} [{VendorID}:{ProductID}]";
}
