// Stand-in for a Bluetooth EPD reader, a device: a radio that hears the Bluetooth dosimeters near it. Each dosimeter on
// the air advertises a RadFlash measurement frame at the signal strength it is placed at; while the client's reader
// scans (discovery or telemetry), it hears every dosimeter's advertisement once per interval, through the client's own
// Bluetooth reader class. It holds no sessions with a dosimeter (that is the dosimeter's Bluetooth protocol).
using System;
using System.Collections.Concurrent;
using System.Data.HashFunction.CRC;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.IO.Bluetooth;
using Sylenix.IO.Bluetooth.BleuIo;
using Sylenix.IO.Bluetooth.Interfaces;
using Sylenix.IO.Ports.ComPort;
using static BraviTra.Telemetry.Bluetooth.Models.BluetoothConstants;

namespace BraviTra.Devices
{
    public class BluetoothReaderStandIn
    {
        private static readonly TimeSpan ADVERTISING_INTERVAL = TimeSpan.FromMilliseconds(250);

        /// <summary>The dosimeters on the air, by serial number, with the signal strength (dBm) they are heard at.</summary>
        private readonly ConcurrentDictionary<uint, int> dosimeters = new();

        public BluetoothReaderStandIn(Port port) => Port = port;

        public Port Port { get; }

        /// <summary>Puts a dosimeter on the air, or moves it: it is heard at this signal strength, e.g. -20 dBm in contact.</summary>
        public void Place(uint serialNumber, int rssi) => dosimeters[serialNumber] = rssi;

        /// <summary>Takes a dosimeter off the air.</summary>
        public void Remove(uint serialNumber) => dosimeters.TryRemove(serialNumber, out _);

        /// <summary>Opens the port: the reader the client starts, stops and disposes.</summary>
        public BluetoothReader Open() => new Reader(this);

        /// <summary>
        /// A RadFlash advertisement as the dosimeter sends it: its name ends in "#serial", and its manufacturer data
        /// carries the CRC, the product id, the frame type (0: measurement) and the measurement frame.
        /// </summary>
        private static BluetoothScanResult Advertisement(uint serialNumber, int rssi)
        {
            var frame = new MemoryStream();
            using (var writer = new BinaryWriter(frame))
            {
                writer.Write((byte)0);        // alarms
                writer.Write(0f);             // Hp(10) dose, Sv
                writer.Write(0u);             // dose time, s
                writer.Write(0f);             // Hp(10) dose rate, Sv/h
                writer.Write((byte)0);        // dose rate statistics, %
                writer.Write((byte)100);      // battery, %
                writer.Write((ushort)0);
                writer.Write((ushort)0);      // device type
                writer.Write(serialNumber);
            }
            byte[] message = [RADFLASH_PRODUCT_ID, 0, .. frame.ToArray()];
            // The CRC covers the message up to the device type and serial number.
            var crc = CRCFactory.Instance.Create(CRCConfig.CRC8_MAXIM).ComputeHash(message[..^6]).Hash[0];
            var address = 0xF0_0000_0000UL | serialNumber;
            var data = new BluetoothAdvertisementData(address)
            {
                LocalName = "EPD#" + serialNumber,
                ManufacturerData = [.. BitConverter.GetBytes(SILABS_MANUFACTURER_ID), crc, .. message],
            };
            return new BluetoothScanResult(rssi, data, address);
        }

        private class Reader : BluetoothReader
        {
            private readonly CancellationTokenSource closed = new();

            public Reader(BluetoothReaderStandIn radio) : base(radio.Port, null)
            {
                _ = Task.Run(async () =>
                {
                    while (!closed.IsCancellationRequested)
                    {
                        await Task.Delay(ADVERTISING_INTERVAL, closed.Token).ConfigureAwait(false);
                        if ((State & (BluetoothReaderState.InDiscovery | BluetoothReaderState.InTelemetry)) != 0)
                            foreach (var (serialNumber, rssi) in radio.dosimeters.ToArray())
                                ProcessScanResult(Advertisement(serialNumber, rssi), Epd);
                    }
                });
            }

            public override Task<bool> TryInitialize(CancellationToken token) => Task.FromResult(true);

            protected override IBluetoothSession CreateBluetoothSession(string serialNo, ulong bluetoothAddress)
                => throw new NotSupportedException("The stand-in Bluetooth reader holds no sessions with a dosimeter.");

            public override void Dispose()
            {
                closed.Cancel();
                base.Dispose();
            }

            public override string ToString() => Port.DisplayName;
        }
    }
}
