/*
 * Reads RadEye AutoSend text lines from a stream and reports one measurement per valid line.
 * Deserialize scans byte by byte for the signature, reads up to the end-of-line sequence, then
 * checks the part count and an additive checksum. It converts rate and dose according to the
 * model, decodes the status byte through the model's status converter, and awaits the callback.
 * Lines failing a check are logged and skipped, and the loop ends when the stream returns no more
 * bytes.
 */
using Sylenix.CS.Universal.Converters;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.Providers.RadEye.Status;
using QualaNor.Providers.RadEye.Status.G10;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.RadEye;
using QualaNor.SensorTypes.Units;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Providers.RadEye
{
    public class RadEyeProvider : Provider
    {
        /// <summary>
        /// Start byte of a line, and also the first byte added into the checksum.
        /// </summary>
        private const int RADEYE_SIGNATURE = 2;
        private const int RADEYE_MAX_MESSAGE = 255;
        private const int RADEYE_PARTS = 8;

        private static readonly SensorType RADEYE_SENSOR_TYPE = new RadEyeSensorType().SensorTypes.Single(m => m.MeasurementType == typeof(RadEyeMeasurement));
        /// <summary>
        /// A line ends with byte 3 followed by CR and LF.
        /// </summary>
        private static readonly byte[] RADEYE_END_OF_LINE = { 3, 0x0d, 0x0a };

        public override string Name => "RadEye";

        public override string DisplayName => "RadEye";

        private static ILogger log => LogHelper.GetLogger<RadEyeProvider>();

        public override async Task Deserialize(Stream stream, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, CancellationToken cancellationToken, SensorType sensorType = null)
        {
            byte[] signature = new byte[1];
            // Bytes other than the signature are dropped, and a read of zero bytes ends the
            // method.
            while (await stream.ReadAsync(signature, 0, 1, cancellationToken).ConfigureAwait(false) != 0)
            {
                if (signature[0] == RADEYE_SIGNATURE)
                {
                    log.Trace(m => m("Detected RadEye AutoSend signature"));
                    // Taken before the line is read, so it marks when the signature arrived.
                    DateTime timestamp = DateTime.UtcNow;
                    byte[] bytes = await stream.ReadUntilAsync(RADEYE_END_OF_LINE, cancellationToken, RADEYE_MAX_MESSAGE).ConfigureAwait(false);
                    if (bytes.Length != 0)
                    {
                        string line = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                        log.Trace(m => m("RadEye AutoSend got data: \"{0}\"", line));
                        // Each pair of spaces is replaced once, so a two-space gap splits like
                        // one; the indices in RadEyeParts need exactly eight parts.
                        string[] parts = line.Replace("  ", " ").Split(' ');
                        if (parts.Length != RADEYE_PARTS)
                        {
                            log.Warn(m => m("RadEye AutoSend message has {0} parts when expecting to receive {1}.", parts.Length, RADEYE_PARTS));
                            continue;
                        }

                        // The checksum is the byte sum, wrapping at 256, of the signature and
                        // every byte except the last two. For example, the signature 0x02 with
                        // bytes 0xFF and 0x03 gives 0x04.
                        byte[] rawData = bytes.Take(bytes.Length - 2).ToArray();
                        byte calculatedCrc = new byte[] { RADEYE_SIGNATURE }.Concat(rawData).Aggregate((byte)0, (m, crc) => (byte)(m + crc));
                        // The checksum part is parsed as hex, and only its first byte is compared.
                        byte receivedCrc = HexConverter.FromString(parts[(int)RadEyeParts.Checksum]).First();
                        if (calculatedCrc != receivedCrc)
                        {
                            log.Warn(m => m("CRC failed. Received CRC was {0:X2}, calculated CRC was {1:X2}. Message: {2}", receivedCrc, calculatedCrc, bytes));
                            continue;
                        }

                        RadEyeMeasurement measurement = new RadEyeMeasurement
                        {
                            Type = parts[(int)RadEyeParts.Type],
                            Timestamp = timestamp
                        };

                        // For FH41B2 the second part selects the rate's unit. In sieverts a raw
                        // 250 becomes 2.5 microsieverts per hour, in roentgens the raw value
                        // counts as millionths of R/h, and in rem it is taken as microrem per
                        // hour.
                        if (measurement.Type == "FH41B2")
                        {
                            UnitTypes unit = (UnitTypes)byte.Parse(parts[1]);
                            double value = double.Parse(parts[(int)RadEyeParts.Rate]);
                            switch (unit)
                            {
                                case UnitTypes.Sievert_h:
                                    measurement.DoseRate = DoseRate.Microsievert_h.ToStorageUnit(value/100);
                                    break;
                                case UnitTypes.Roentgen_h:
                                    measurement.DoseRate = DoseRate.Roentgen_h.ToStorageUnit(value/1000000.0);
                                    break;
                                case UnitTypes.Rem_h:
                                    measurement.DoseRate = DoseRate.Microrem_h.ToStorageUnit(value);
                                    break;
                                default:
                                    log.Error(m => m("Unsupported unit value: {0} for G-10. Update will be ignored", unit));
                                    // An unknown unit skips just this message.
                                    continue;
                            }
                        }
                        else
                        {
                            // For these models the rate part is a count rate in hundredths, so
                            // "1234" becomes 12.34 counts per second; other models report dose
                            // rate in microrem per hour.
                            if (new[] { "PX", "B20", "G20" }.Contains(measurement.Type))
                            {
                                measurement.CountRate = CountRate.CountsPerSecond.ToStorageUnit(double.Parse(parts[(int)RadEyeParts.Rate]) / 100.0);
                            }
                            else
                            {
                                measurement.DoseRate = DoseRate.Microrem_h.ToStorageUnit(double.Parse(parts[(int)RadEyeParts.Rate]));
                            }
                        }

                        // Dose is read as microrem for every model; any part that double.Parse
                        // rejects throws out of Deserialize.
                        measurement.Dose = Dose.Microrem.ToStorageUnit(double.Parse(parts[(int)RadEyeParts.Dose]));

                        IStatusConverter converter = Status.StatusConverter.GetStatusConverter(measurement.Type);
                        if (converter == null)
                        {
                            log.Warn(m => m("Cannot get status converter for a RadEye of type '{0}'.", measurement.Type));
                        }
                        else if (converter.SupportsAutoStatus)
                        {
                            // The status part is read as a hex byte, e.g. "1A" is 26.
                            byte status = Convert.ToByte(parts[(int)RadEyeParts.Status], 16);
                            converter.Update(measurement, status);
                        }
                        else
                        {
                            log.Warn(m => m("RadEye type {0} does not support decoding auto status.", measurement.Type));
                        }

                        // The model string fills the slot where the announce provider passes a
                        // serial number, so all sensors of one model share that identifier.
                        MeasurementReceivedEventArgs args = new MeasurementReceivedEventArgs(measurement.Type, RADEYE_SENSOR_TYPE, new[] { measurement });
                        await onMeasurementReceived(args).ConfigureAwait(false);
                    }
                }
            }
        }

        /// <summary>
        /// Indices into the space-separated parts; index 1 is read directly as the FH41B2 unit.
        /// </summary>
        enum RadEyeParts { Rate = 0, Status = 4, Type = 5, Dose = 6, Checksum = 7 }
    }
}
