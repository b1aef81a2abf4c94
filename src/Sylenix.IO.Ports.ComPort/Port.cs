namespace Sylenix.IO.Ports.ComPort
{
    /// <summary>
    /// A port a device can be reached on. Descriptor is what opens it (for example "COM3" or
    /// "/dev/ttyUSB0"); two ports are equal when type, descriptor, vendor and product match.
    /// </summary>
    public class Port
    {
        public string Name { get; set; }

        public string Descriptor { get; set; }

        public int VendorId { get; set; }

        public int ProductId { get; set; }

        public string Manufacturer { get; set; }

        public string DisplayName => string.IsNullOrEmpty(Name) ? Descriptor : Name;

        /// <summary>
        /// Whether more than one device can use the port at once.
        /// </summary>
        public virtual bool IsMultiUseSupported => false;

        public override bool Equals(object obj) =>
            obj is Port other && other.GetType() == GetType() && other.Descriptor == Descriptor &&
            other.VendorId == VendorId && other.ProductId == ProductId;

        public override int GetHashCode() => HashCode.Combine(GetType(), Descriptor, VendorId, ProductId);

        public override string ToString() => DisplayName;
    }
}
