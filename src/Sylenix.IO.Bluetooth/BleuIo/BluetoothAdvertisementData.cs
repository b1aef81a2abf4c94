/*
 * Mutable holder for one device's advertisement fields that serves both the address and
 * advertisement-data interfaces; only the address comes from the constructor, and the two lists
 * start empty and are filled in place.
 */
using System;
using System.Collections.Generic;
using Sylenix.IO.Bluetooth.Interfaces;

namespace Sylenix.IO.Bluetooth.BleuIo
{
    public class BluetoothAdvertisementData : IBluetoothAddressable, BraviTra.Reader.Bluetooth.Interfaces.IBluetoothAdvertisementData
    {
        public BluetoothAdvertisementData(ulong bluetoothAddress)
        {
            BluetoothAddress = bluetoothAddress;
        }

        public ulong BluetoothAddress { get; set; }

        public string LocalName { get; set; }

        public IList<Guid> ServiceUuids { get; } = new List<Guid>();

        public List<byte[]> ServiceData { get; } = new List<byte[]>();

        /// <summary>
        /// Stays null until assigned, which is why GetDeviceType checks for null before reading it.
        /// </summary>
        public byte[] ManufacturerData { get; set; }

        public bool IsConnectable { get; set; }

        public int TxPower { get; set; }
    }
}
