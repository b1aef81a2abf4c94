/*
 * Turns a byte stream of CNET GPS sentences into GpsMeasurement events. Deserialize scans the
 * stream one byte at a time for the "$C," marker and reads the rest of the line. It then
 * binary-decodes that line into a CnetGpsPacket and checks an XOR checksum. If the packet is valid
 * and has a fix status above 1, the static helpers convert the packet's degree-and-minute fields
 * and its date and time fields into a location and a UTC timestamp. The measurement then goes to
 * the caller's callback, which is awaited before the next byte is read.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using QualaNor.SensorTypes;
using BinarySerialization;
using Sylenix.CS.Universal.Converters;
using Sylenix.Logging;
using QualaNor.SensorTypes.Models;

namespace QualaNor.Providers.Cnet.Internal
{
	internal class CnetGpsProvider : Provider
	{
		private readonly BinarySerializer binarySerializer;
		/// <summary>
		/// Single throws during type initialisation unless exactly one GpsSensorType entry has
		/// GpsMeasurement as its measurement type.
		/// </summary>
		private static readonly SensorType GPS_SENSOR_TYPE = new GpsSensorType().SensorTypes.Single(m => m.MeasurementType == typeof(GpsMeasurement));
		private static readonly byte[] END_OF_LINE = { 0x0D, 0x0A };
		private static ILogger log => LogHelper.GetLogger<CnetGpsProvider>();
		/// <summary>
		/// Matches the 37-byte size of CnetGpsPacket.
		/// </summary>
		private const int GPS_MAX_LENGTH = 37;

		public CnetGpsProvider()
		{
			binarySerializer = new BinarySerializer();

			// Trace hooks are attached only if trace logging is on when the provider is built.
			// Enabling trace later adds no per-member logs.
			if (log.IsEnabled(LogLevel.Trace))
			{
				binarySerializer.MemberDeserializing += BinarySerializer_MemberDeserializing;
				binarySerializer.MemberDeserialized += BinarySerializer_MemberDeserialized;
			}
		}

		public override void Dispose()
		{
			binarySerializer.MemberDeserializing -= BinarySerializer_MemberDeserializing;
			binarySerializer.MemberDeserialized -= BinarySerializer_MemberDeserialized;
			base.Dispose();
		}

		public override string Name => "CnetGpsProvider";
		public override string DisplayName => "CNET GPS";

		public override async Task Deserialize(Stream stream, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, CancellationToken cancellationToken, SensorType sensorType = null)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			var b = new byte[1];
			var signature = new StringBuilder();

			CnetGpsPacket packet;
			byte[] payload;

			while (await stream.ReadAsync(b, 0, 1, cancellationToken).ConfigureAwait(false) != 0)
			{
				// Keeps a sliding window of the last three characters, so the marker is found even
				// when it follows arbitrary bytes.
				if (signature.Length == "$C,".Length)
				{
					signature.Remove(0, 1);
				}
				signature.Append((char)b[0]);

				if (signature.ToString() == "$C,")
				{
					signature.Clear();
					var sw = Stopwatch.StartNew();

					log.Trace(m => m("Found CNET GPS signature ({0})", sw.Elapsed));

					payload = await stream.ReadUntilAsync(END_OF_LINE, cancellationToken, GPS_MAX_LENGTH).ConfigureAwait(false);

					packet = binarySerializer.Deserialize<CnetGpsPacket>(payload);

					if (packet != null)
					{
						// XORs "C," (the '$' is skipped) with every payload byte except the last
						// three, which hold EndOfMessage and Crc. For example, 'C' 0x43 XOR ','
						// 0x2C starts the sum at 0x6F.
						byte calculatedCrc = "$C,".Skip(1).Select(m => (byte)m).Concat(payload.Take(payload.Length - 3)).Aggregate((byte)0, (m, crc) => (byte)(m ^ crc));
						// CRC text that is not two hex digits counts as a mismatch, so a garbled line
						// does not end the read loop.
						byte receivedCrc = 0;
						bool hasCrc = packet.Crc?.Length == 2 && byte.TryParse(packet.Crc, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out receivedCrc);

						if (!hasCrc || calculatedCrc != receivedCrc)
						{
							log.Warn(m => m("CRC failed. Received CRC was {0:X2}, calculated CRC was {1:X2}. Message: {2}", receivedCrc, calculatedCrc, payload));
						}
						else
						{
							// Packets with status 0 or 1 pass the checksum but are dropped without
							// logging.
							if (packet.Status > 1)
							{
								var measurement = new GpsMeasurement();
								measurement.Location = GetLocationFromPacket(packet);

								if (measurement.Location != null)
								{
									// The location and the measurement carry the same timestamp.
									measurement.Location.Timestamp = measurement.Timestamp = GetDateTimeFromPacket(packet);

									MeasurementReceivedEventArgs mre = new MeasurementReceivedEventArgs(null, GPS_SENSOR_TYPE, measurement);
									await onMeasurementReceived(mre);
								}
								else
								{
									log.Debug(m => m("No valid GPS location data in packet."));
								}
							}
						}
					}
					else
					{
						log.Debug(m => m("Unable to parse GPS packet. Invalid data"));
					}
				}
			}
		}

		private static DateTime GetDateTimeFromPacket(CnetGpsPacket packet)
		{
			// Each part is zero-padded to six digits, so Time 93005 becomes "093005", read as
			// 09:30:05. A failed parse leaves DateTime.MinValue.
			DateTime.TryParseExact(string.Format("{0:000000}{1:000000}", packet.Date, packet.Time), "ddMMyyHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var timestamp);

			// A status below 2, or a time earlier than the supported minimum, is replaced by the
			// current UTC time.
			timestamp = (packet.Status < 2 || timestamp < CnetConstants.MinSupportedDateTime) ? DateTime.UtcNow : DateTime.SpecifyKind(timestamp, DateTimeKind.Utc);

			return timestamp;
		}

		private static GpsLocation GetLocationFromPacket(CnetGpsPacket packet)
		{
			GpsLocation location = null;

			// The first digit of the tail is dropped, so leading zeros in the fraction survive.
			// For example, LatTail 10123 gives "0123".
			string latSuffix = $"{packet.LatTail}".Substring(1);
			// Clearing bit 15 removes the sign flag. A lead of 5130 with tail 10123 gives
			// "5130.0123", which is degrees and minutes.
			string latit = $"{packet.LatLead & 0x7FFF}.{latSuffix}";

			string lonSuffix = $"{packet.LongTail}".Substring(1);
			string longit = $"{packet.LongLead & 0x7FFF}.{lonSuffix}";

			if (double.TryParse(latit, NumberStyles.Any, CultureInfo.InvariantCulture, out var lat) && double.TryParse(longit, NumberStyles.Any, CultureInfo.InvariantCulture, out var lon))
			{
				lat = FromDegreesAndMinutes(lat);
				lon = FromDegreesAndMinutes(lon);

				// The sign is applied after conversion, so FromDegreesAndMinutes only sees
				// non-negative values.
				if ((packet.LatLead & 0x8000) > 0)
				{
					lat = -lat;
				}

				if ((packet.LongLead & 0x80000000) > 0)
				{
					lon = -lon;
				}

				if (lat >= -90 && lat <= 90 && lon >= -180 && lon <= 180)
				{
					location = new GpsLocation(lat, lon);
				}
				else
				{
					log.Debug(m => m("Ignoring GPS location. Out of bounds. lat: {0} (+/-90), long: {1} (+/-180)", lat, lon));
				}
			}
			else
			{
				log.Debug(m => m("Ignoring GPS location. Unable to parse lat/long. lat: {0}, long:{1}", latit, longit));
			}

			return location;
		}

		/// <summary>
		/// Splits ddmm.mmmm into degrees and minutes. For 5130.0123, degrees is 51 and minutes is
		/// 30.0123, which gives 51 + 30.0123/60 ≈ 51.500205.
		/// </summary>
		private static double FromDegreesAndMinutes(double d)
		{
			var degrees = Math.Floor(d / 100);

			return ((d - degrees * 100) / 60) + degrees;
		}

		private void BinarySerializer_MemberDeserializing(object sender, MemberSerializingEventArgs e)
		{
			log.Trace(m => m("BinarySerializer: {0} deserializing at {1}...", e.MemberName, e.Offset));
		}

		private void BinarySerializer_MemberDeserialized(object sender, MemberSerializedEventArgs e)
		{
			// Enumerable values such as strings are logged as their items joined with ", ".
			log.Trace(m => m("BinarySerializer: {0} deserialized with value {1}.", e.MemberName, (e.Value is System.Collections.IEnumerable) ? String.Join(", ", ((System.Collections.IEnumerable)e.Value).Cast<object>()) : e.Value));
		}
	}
}
