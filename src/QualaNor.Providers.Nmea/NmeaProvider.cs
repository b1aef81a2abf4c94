/*
 * Reads an NMEA byte stream and turns each RMC sentence into a GPS measurement handed to a
 * callback. Bytes are skipped until a '$' appears, then the sentence up to CR LF, capped at 255
 * bytes, is decoded and parsed. GSV, GGA and GSA sentences only update one location object kept
 * for the whole stream, so their values ride along with the next RMC output. Failures inside a
 * sentence are logged and the loop moves on.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using NmeaParser.Messages;
using QualaNor.Providers.Nmea.Internal;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Models;

namespace QualaNor.Providers.Nmea
{
	public class NmeaProvider : Provider
	{
		private const char SIGNATURE = '$';
		private static readonly byte[] END_OF_LINE = new byte[] { 13, 10 };

		private const int MAX_MESSAGE = 255;

		private static readonly SensorType SENSOR_TYPE = new NmeaSensorType().SensorTypes.Single();
		private static ILogger log => LogHelper.GetLogger<NmeaProvider>();

		public override string Name => "NMEA";
		public override string DisplayName => "NMEA";

		public override async Task Deserialize(Stream stream, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived,
			CancellationToken cancellationToken, SensorType sensorType = null)
		{
			var buffer = new byte[1];
			// Shared across sentences and only its Copy() is emitted, so fields set before an RMC
			// carry into later measurements until they are overwritten.
			var location = new GpsLocation();

			while (await stream.ReadAsync(buffer, 0, 1, cancellationToken).ConfigureAwait(false) != 0)
			{
				// First character in NMEA sentence is $
				if (buffer[0] != SIGNATURE) continue;

				log.Trace(x => x("Detected NMEA signature '{0}'.", SIGNATURE));
				// Captured at the '$', so the measurement holds the receive time while the RMC fix
				// time goes into the location.
				var timestamp = DateTime.UtcNow;

				var bytes = await stream.ReadUntilAsync(END_OF_LINE, cancellationToken, MAX_MESSAGE).ConfigureAwait(false);
				if (bytes.Length == 0) continue;

				// The '$' was consumed by the single-byte read, so it is put back in front for the
				// parser.
				var line = SIGNATURE + System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
				log.Trace(x => x("Received NMEA sentence: {0}", line));

				try
				{
					var message = NmeaMessage.Parse(line);
					log.Trace(x => x("Parsed NMEA sentence: {0}", JsonConvert.SerializeObject(message)));

					if (message is Gsv gsv) location.VisibleSatelliteCount = gsv.SatellitesInView;
					if (message is Gga gga)
					{
						location.TrackedSatelliteCount = gga.NumberOfSatellites;
						// Other units leave the previous altitude in place.
						if (gga.AltitudeUnits == "M") location.Altitude = gga.Altitude;
						else log.Trace(x => x("Unable to set altitude. Converting from '{0}' units is not supported.", gga.AltitudeUnits));
					}

					if (message is Gsa gsa)
					{
						location.Pdop = gsa.Pdop;
						location.Hdop = gsa.Hdop;
						location.Vdop = gsa.Vdop;
						switch (gsa.Fix)
						{
							case Gsa.FixType.NoFix: location.GpsLock = GpsLock.NoLock; break;
							case Gsa.FixType.Fix2D: location.GpsLock = GpsLock.Lock2d;  break;
							case Gsa.FixType.Fix3D: location.GpsLock = GpsLock.Lock3d; break;
							default:
								log.Trace(x => x("Unable to set GPS lock. Unsupported fix type '{0}' has been received.", gsa.Fix));
								break;
						}
					}

					if (message is Rmc rmc)
					{
						// Example: 10 knots becomes 18.52 km/h.
						location.Speed = rmc.Speed * 1.852; // Knots to kilometers per hour
						location.Course = rmc.Course;
						location.Timestamp = rmc.FixTime.UtcDateTime;
						location.Latitude = rmc.Latitude;
						location.Longitude = rmc.Longitude;
						var outputLocation = location.Copy();
						log.Trace(x => x("Location update: {0}", outputLocation));

						var measurement = new NmeaMeasurement
						{
							Timestamp = timestamp,
							Location = outputLocation,
						};
						var args = new MeasurementReceivedEventArgs(SENSOR_TYPE, new Measurement[] { measurement });
						// Awaited before reading resumes, so a slow callback stalls the stream.
						// Exceptions it throws are caught below and logged like parse failures.
						await onMeasurementReceived(args).ConfigureAwait(false);
					}
				}
				catch (Exception e)
				{
					log.Warn(x => x("Unable to parse \"{0}\". {1}", line, e.Message));
				}
			}
		}
	}
}
