/*
 * Turns a byte stream of DMC 2000 text lines into DmcMeasurement events. Deserialize reads one
 * byte at a time: a line feed starts a new line, the first six characters are kept as the serial
 * number, and the rest is read up to a carriage return. A line of exactly 46 hex characters is
 * decoded into 23 bytes. It is accepted only when their byte sum wraps to zero, then unpacked from
 * packed decimal fields and status flags and passed to the callback. Rejected lines are skipped,
 * some with a log entry.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Dmc;
using QualaNor.SensorTypes.Units;
using System;
using System.Data.HashFunction.CRC;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static QualaNor.SensorTypes.Units.Unit;

namespace QualaNor.Providers.Dmc
{
    public class DmcProvider : Provider
    {
        /// <summary>
        /// Length in hex characters of a whole line with the serial number included; 46 characters
        /// decode to 23 bytes.
        /// </summary>
        private const int DMC2000_PACKET_LENGTH_BYTES = 46;
        private const int DMC_SERIAL_NO_LENGTH = 6;
        private const int DMC2000_MAX_LENGTH = DMC2000_PACKET_LENGTH_BYTES + 2; // data length plus CR/LF

        private static readonly byte[] END_OF_LINE = { 0x0D /* CR */ };
        private static readonly byte[] START_OF_LINE = { 0x0a /* LF */  };
        /// <summary>
        /// Resolved once, at type initialization; Single throws unless exactly one entry measures
        /// DmcMeasurement.
        /// </summary>
        private static readonly SensorType DMC_SENSOR_TYPE = new DmcSensorType().SensorTypes.Single(m => m.MeasurementType == typeof(DmcMeasurement));

        private static ICRC crc16 = CRCFactory.Instance.Create(CRCConfig.MODBUS);
        private static ILogger log => LogHelper.GetLogger<DmcProvider>();

        /// <summary>
        /// Bit meanings of the status byte, decoded byte index 3.
        /// </summary>
        [Flags]
        public enum Dmc2000Status1Bits : byte
        {
            BatteryLow = 0b0000_0001,
            Autonomous = 0b0000_0010,
            RateSaturation = 0b0000_0100,
            DoseSaturation = 0b0000_1000,
            DoseAlarm = 0b0001_0000,
            RateAlarm = 0b0010_0000,
            BatteryChanged = 0b0100_0000,
            Fault = 0b1000_0000
        }


        public override string Name => "DMC";
        public override string DisplayName => "DMC";

        public override async Task Deserialize(Stream stream, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, CancellationToken cancellationToken, SensorType sensorType = null)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            var buffer = new byte[1];
            var serialNo = new StringBuilder();

            // Loops until ReadAsync returns 0; exceptions from these reads are outside the try and
            // are not caught here.
            while (0 != await stream.ReadAsync(buffer, 0, 1, cancellationToken).ConfigureAwait(false))
            {
                // After a packet the accumulator keeps growing past six characters, so the next
                // packet is only recognized once another line feed arrives.
                if (buffer[0] == START_OF_LINE[0])
                {
                    serialNo.Clear();
                    continue;
                }

                serialNo.Append((char)buffer[0]);
                if (serialNo.Length != DMC_SERIAL_NO_LENGTH)
                    continue;

                // Taken when the sixth serial character arrives, before the rest of the line is
                // read.
                var timestamp = DateTime.UtcNow;
                var data = await stream.ReadUntilAsync(END_OF_LINE, cancellationToken, DMC2000_MAX_LENGTH).ConfigureAwait(false);
                var packet = Encoding.UTF8.GetBytes(serialNo.ToString()).Concat(data).ToArray();
                var line = Encoding.UTF8.GetString(packet, 0, packet.Length);

                // Also guarantees an even length, so packet[j + 1] stays in range below.
                if (line.Length != DMC2000_PACKET_LENGTH_BYTES)
                    continue;

                try
                {
                    var calculatedCrc = (byte) 0;
                    var receivedCrc = (byte) 0;
                    var dmcData = new List<byte>();
                    // Byte addition wraps modulo 256; the sum covers the serial bytes, the data
                    // and the last byte, which is also kept as receivedCrc.
                    for (var j = 0; j < packet.Length; j += 2)
                    {
                        var hex = (char) packet[j] + "" + (char) packet[j + 1];
                        var value = Convert.ToByte(hex, 16);
                        dmcData.Add(value);
                        calculatedCrc += value;
                        receivedCrc = value;
                    }

                    // Valid when all bytes sum to zero: if the first 22 sum to 0xF3, the last must
                    // be 0x0D.
                    if (calculatedCrc != 0)
                    {
                        log.Warn(m => m("CRC failed. Received CRC was {0}, calculated CRC was {1}. Message: {2}",receivedCrc, calculatedCrc, packet));
                        continue;
                    }

                    // The low nibble of byte 7 is the battery level; its high nibble is the tenths
                    // digit of the dose.
                    var batteryLevel = dmcData[7] & 0x0F;
                    // Bytes 4 to 7 hold packed decimal digits: 0x12 0x34 0x56 0x73 give 123456.7.
                    var dose = ((dmcData[4] & 0xF0) >> 4) * 100000 +
                               (dmcData[4] & 0x0F) * 10000 +
                               ((dmcData[5] & 0xF0) >> 4) * 1000 +
                               ((dmcData[5] & 0x0F) * 100) +
                               ((dmcData[6] & 0xF0) >> 4) * 10 +
                               (dmcData[6] & 0x0F) +
                               ((dmcData[7] & 0xF0) >> 4) * 0.1;

                    // Digits d.dd from byte 9 and the high nibble of byte 10, times ten to the
                    // power of byte 10's low nibble: 0x25 0x03 give 2.5 × 1000 = 2500.
                    var doseRate =
                        (((dmcData[9] & 0xF0) >> 4) +
                        ((dmcData[9] & 0x0F) * 0.1) +
                        ((dmcData[10] & 0xF0) >> 4) * 0.01) *
                        Math.Pow(10, (dmcData[10] & 0x0F));

                    // Battery levels 1 to 7 map to 0.9 through 1.5 and others to 0, so level 3
                    // gives 1.1; either saturation flag sets OverrangeAlarm.
                    var m = new DmcMeasurement()
                    {
                        Timestamp = timestamp,
                        Hp10Dose = Dose.Millirem.ToStorageUnit(dose),
                        Hp10DoseRate = DoseRate.Millirem_h.ToStorageUnit(doseRate),
                        Battery = 1 <= batteryLevel && batteryLevel <= 7 ? 0.8 + (0.1 * batteryLevel) : 0,
                        BatteryLowAlarm = ((Dmc2000Status1Bits)dmcData[3]).HasFlag(Dmc2000Status1Bits.BatteryLow),
                        Hp10DoseAlarm1 = ((Dmc2000Status1Bits)dmcData[3]).HasFlag(Dmc2000Status1Bits.DoseAlarm),
                        Hp10DoseRateAlarm1 = ((Dmc2000Status1Bits)dmcData[3]).HasFlag(Dmc2000Status1Bits.RateAlarm),
                        OverrangeAlarm = ((Dmc2000Status1Bits)dmcData[3]).HasFlag(Dmc2000Status1Bits.RateSaturation) || ((Dmc2000Status1Bits)dmcData[3]).HasFlag(Dmc2000Status1Bits.DoseSaturation),
                        UnitFaultAlarm = ((Dmc2000Status1Bits)dmcData[3]).HasFlag(Dmc2000Status1Bits.Fault),
                    };

                    var receivedData = new MeasurementReceivedEventArgs(serialNo.ToString(), DMC_SENSOR_TYPE, new Measurement[] { m });

                    await onMeasurementReceived(receivedData).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // Non-hex characters make Convert.ToByte throw, and callback exceptions also
                    // land here; both are logged and reading goes on.
                    log.Warn(m => m("An error occurred when deserializing the following DMC message: {0}", line), ex);
                }
            }
        }
    }
}
