/*
 * Reads a WAM 500 byte stream and finds records that start with a signature byte and end at a CR
 * LF pair. It checks each record's field count and Modbus CRC-16, then passes each valid record to
 * the caller's callback as one Wam500Measurement. Records that fail are logged and dropped, and
 * reading goes on at the next signature byte.
 */
using Sylenix.CS.Universal.Converters;
using Sylenix.Logging;
using System;
using System.Data.HashFunction.CRC;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using QualaNor.Providers;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Models;
using QualaNor.SensorTypes.Units;
using QualaNor.SensorTypes.Wam500;
using Microsoft.Extensions.Logging;

namespace QualaNor.Providers.Wam500
{
    public class Wam500Provider: Provider
    {
        private const byte WAM500_SIGNATURE = 0x2a;
        /// <summary>
        /// Seventeen fields, indices 0 to 16, with the CRC text last.
        /// </summary>
        private const int WAM500_PART_COUNT = 0x11;
        private const int WAM500_MAX_LENGTH = 0xff;

        private readonly byte[] END_OF_LINE = new byte[] { 0xd, 0xa };
        /// <summary>
        /// Single throws if not exactly one sensor type uses Wam500Measurement.
        /// </summary>
        private static readonly SensorType WAM500_SENSOR_TYPE =
            new Wam500SensorType().SensorTypes.Single(m => m.MeasurementType == typeof(Wam500Measurement));

        private static ILogger log => LogHelper.GetLogger<Wam500Provider>();

        public override string Name
        {
            get
            {
                return "WAM500";
            }
        }

        public override string DisplayName
        {
            get
            {
                return "WAM 500";
            }
        }

        private static ICRC crc16 = CRCFactory.Instance.Create(CRCConfig.MODBUS);

        public override async Task Deserialize(
            Stream stream,
            Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived,
            CancellationToken cancellationToken,
            SensorType sensorType = null)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            // Initialize buffer.
            var buffer = new byte[1];
            // Ends when ReadAsync returns 0; read or cancellation exceptions are outside the try
            // and end the method.
            while (await stream.ReadAsync(buffer, 0, 1, cancellationToken).ConfigureAwait(false) != 0)
            {
                // Skipping other bytes resynchronizes on the next record after noise or a partial
                // line.
                if (buffer[0] != WAM500_SIGNATURE)
                    continue;

                // Taken when the signature byte arrives, before the rest of the record is read.
                var time = DateTime.UtcNow;
                var readBuffer = await stream.ReadUntilAsync(END_OF_LINE, cancellationToken, WAM500_MAX_LENGTH).ConfigureAwait(false);
                if (readBuffer.Length == 0)
                    continue;

                string line = Encoding.UTF8.GetString(readBuffer, 0, readBuffer.Length);
                string[] parts = line.Split(',');
                // Rejected before the try, so parts[0] to parts[16] below are always in range.
                if (parts.Length != WAM500_PART_COUNT)
                {
                    Wam500Provider.log.Warn(m => m("Message invalid. Incorrect number of parts {0}, should be {1}. {2}", parts.Length, WAM500_PART_COUNT, line), null);
                    continue;
                }

                try
                {
                    // Verify integrity.
                    string receivedCrc = parts[16];
                    // The CRC covers the signature byte plus the record without as many trailing
                    // bytes as the CRC text has characters.
                    byte[] dataToHash = Enumerable.Concat(new byte[] { WAM500_SIGNATURE }, readBuffer.Take(readBuffer.Length - receivedCrc.Length)).ToArray();
                    string calculatedCrc = HexConverter.ToString(crc16.ComputeHash(dataToHash).Hash);
                    // Left-padding to four digits and ignoring case lets a received "a1f" match a
                    // calculated "0A1F".
                    if (!calculatedCrc.Equals(receivedCrc.PadLeft(4, '0'), StringComparison.CurrentCultureIgnoreCase))
                    {
                        Wam500Provider.log.Warn(m => m("CRC failed. Received CRC was {0}, calculated CRC was {1}. Message: {2}", receivedCrc, calculatedCrc, dataToHash), null);
                        continue;
                    }

                    // Reformatting drops leading zeros, so "007" becomes sensor id "7".
                    string sensorId = int.Parse(parts[0]).ToString();
                    GpsLocation loc = null;
                    // A location needs both coordinate fields and a Lock2D or Lock3D status from
                    // parts[11].
                    if(!string.IsNullOrEmpty(parts[12]) && !string.IsNullOrEmpty(parts[13]))
                    {
                        var gpsStatus = (GpsStatus)byte.Parse(parts[11]);
                        if (gpsStatus == GpsStatus.Lock2D || gpsStatus == GpsStatus.Lock3D)
                            loc = GpsLocation.Parse($"{parts[13]},{parts[12]}", GpsStringFormat.Decimal);
                    }

                    // Battery voltage arrives in thousandths, so "3700" gives 3.7; temperature is
                    // scaled the same way and read as Fahrenheit, so "68000" is 68 °F before
                    // conversion to the storage unit.
                    Wam500Measurement measurement = new Wam500Measurement() {
                        Type = (Wam500DeviceType)byte.Parse(parts[1]),
                        AliveTime = uint.Parse(parts[2]),
                        InternalDoseRate = (double)DoseRate.Microsievert_h.ToStorageUnit(uint.Parse(parts[3])),
                        InternalCountRate = uint.Parse(parts[4]),
                        ExternalDoseRate = (double)DoseRate.Microsievert_h.ToStorageUnit(uint.Parse(parts[5])),
                        ExternalCountRate = uint.Parse(parts[6]),
                        BatteryVoltage = (double)uint.Parse(parts[7]) / 1000,
                        Temperature = (double)Temperature.Fahrenheit.ToStorageUnit((uint.Parse(parts[8]) / (double)1000)),
                        UnitStatus = uint.Parse(parts[9]),
                        DetectorStatus = uint.Parse(parts[10]),

                        Timestamp = time,
                        Location = loc
                    };

                    // Either simulated-data alarm adds Simulated to Kind.
                    if (measurement.ExtSimulatedDataAlarm || measurement.IntSimulatedDataAlarm)
                    {
                        measurement.Kind |= MeasurementKind.Simulated;
                    }

                    MeasurementReceivedEventArgs args = new MeasurementReceivedEventArgs(sensorId, WAM500_SENSOR_TYPE, new Measurement[] { measurement });
                    // Awaited inside the try, so a callback exception is logged like a parse error
                    // and reading continues.
                    await onMeasurementReceived(args).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    Wam500Provider.log.Warn(m => m("An error occurred when deserializing the following WAM 500 message: {0}", line), ex);
                }
            }
        }
    }
}
