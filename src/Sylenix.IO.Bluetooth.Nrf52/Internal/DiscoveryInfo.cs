using Sylenix.CS.Universal.Converters;
using MessagePack;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sylenix.IO.Bluetooth.Nrf52.Internal
{
    [MessagePackObject]
    internal class DiscoveryInfo
    {
        /// <summary>
        /// The MessagePack keys are the short names on the wire and must match what the radio
        /// sends.
        /// </summary>
        [Key("addr")]
        public List<byte> BluetoothAddress { get; set; }

        [Key("name")]
        public string LocalName { get; set; }

        /// <summary>
        /// Held as an unsigned byte as received. Any conversion to a signed dBm value happens
        /// elsewhere.
        /// </summary>
        [Key("rssi")]
        public byte Rssi { get; set; }

        [Key("gatt")]
        public bool Connectable { get; set; }

        // Only used for Serial Number detection when an appropriate ScanFilter exists in the current ScanInfo
        [Key("data")]
        public List<byte> ManufacturerData { get; set; }

        [IgnoreMember]
        public string AddressString => HexConverter.ToString(BluetoothAddress);

        // This is a helper property which assumes that BluetoothAddress is of fixed length
        // and will need to be updated if we ever need to use a different format.  At the moment
        // we just use C# to store an address in a 64-bit number instead of MessagePack.
        // Since these devices don't support BlueTooth 5, we lose the Random flag for Private
        // Nondeterministic [Resolvable] addresses, but that's OK for this application.

        [IgnoreMember]
        public ulong AddressLong
        {
            get
            {
                // Throws on any other length, including an empty list. A null list throws before
                // this check is reached.
                if (BluetoothAddress.Count != 6)
                    throw new InvalidOperationException("Bluetooth address must be exactly 6 bytes.");

                var list = new List<byte>();

                list.AddRange(BluetoothAddress.ToArray().Reverse());
                list.Add(0);
                list.Add(0);

                var bytes = list.ToArray();

                return BitConverter.ToUInt64(bytes, 0);
            }
        }
    }
}
