using Sylenix;
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal;
using Sylenix.Reflection;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Classes;
using QualaNor.SensorTypes.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace QualaNor.SensorTypes.Models
{
    public static class GpsLocationExtensions
    {
        /// <summary>
        /// Converts a GPS coordinate to a DMS (Degree, Minute, Second) formatted display string.
        /// </summary>
        /// <param name="location">The location whose coordinates should be converted.</param>
        /// <param name="decimals">The number of decimal places to display at the end of the second value.</param>
        /// <returns>A GPS coordinate as a DMS display string.</returns>
        public static string ToDisplayString(this GpsLocation location, int decimals = 0)
        {
            // The casts to decimal keep the degree, minute and second split free of binary
            // rounding; a latitude outside the decimal range would throw here.
            string latitudeDMS = ToDMS((decimal) location.Latitude, CoordinateType.Latitude, decimals);
            string longitudeDMS = ToDMS((decimal) location.Longitude, CoordinateType.Longitude, decimals);

            return latitudeDMS + ", " + longitudeDMS;
        }

        /// <summary>
        /// This method averages an array of coordinates. Note that longitude wraps, causing problems for averaging
        /// at the +/-180 degrees point. For this reason, it is recommended that you not use this method, or use
        /// caution when averaging locations near the +/-180 degrees point.
        /// </summary>
        public static GpsLocation Average(this IEnumerable<GpsLocation> locations)
        {
            GpsLocation average = null;
            // Null entries are skipped; an empty or all-null sequence leaves the result null.
            var cartesianCoords = locations.Where(m => m != null).Select(m => m.ToCartesianCoords()).ToList();

            if (cartesianCoords.Any())
            {
                // Averaging unit vectors on the sphere rather than raw degrees keeps latitudes
                // near the poles meaningful; the mean vector is not renormalised, so the
                // conversion back uses Atan2 for both angles, which does not depend on its length.
                average = new CartesianCoordinate
                          {
                              X = AverageMath.Average(cartesianCoords.Select(m => m.X)),
                              Y = AverageMath.Average(cartesianCoords.Select(m => m.Y)),
                              Z = AverageMath.Average(cartesianCoords.Select(m => m.Z)),
                          }.ToGpsLocation();
            }

            return average;
        }

        public static double ToDegrees(this double radians)
        {
            return (180d / Math.PI) * radians;
        }

        public static double ToRadians(this double degrees)
        {
            return (Math.PI / 180d) * degrees;
        }

        private static string ToDMS(decimal coordinate, CoordinateType coordType, int decimals = 0)
        {
            // Radians
            bool inverted = coordinate < 0;
            // The sign is kept in inverted and shown later as a hemisphere letter, so the digits
            // are always built from the absolute value.
            coordinate = Math.Abs(coordinate);

            // Degrees
            decimal degrees = Math.Floor(coordinate);
            coordinate -= degrees;
            // The remaining fraction of a degree becomes minutes; for 12.5125 that gives 12
            // degrees and 30.75 minutes.
            coordinate *= 60;

            // Minutes
            decimal minutes = Math.Floor(coordinate);
            coordinate -= minutes;
            // The fraction of a minute becomes seconds; 0.75 minutes gives 45 seconds, so 12.5125
            // shows as 12°30'45".
            coordinate *= 60;

            // Seconds
            decimal seconds = Math.Round(coordinate, decimals);

            char.TryParse("0", out char pad);
            string degString = degrees.ToString(CultureInfo.InvariantCulture);
            // Minutes and seconds are padded to two characters, so 5 becomes 05; a rounded second
            // may reach 60 without carrying into the minutes.
            string minString = minutes.ToString(CultureInfo.InvariantCulture).PadLeft(2, pad);
            string secString = seconds.ToString(CultureInfo.InvariantCulture).PadLeft(2, pad);

            string dms = string.Format(CultureInfo.InvariantCulture, "{0}°{1}'{2}\"", degString, minString, secString);
            switch (coordType)
            {
                case CoordinateType.Longitude:
                    dms += inverted ? "W" : "E";
                    break;
                case CoordinateType.Latitude:
                    dms += inverted ? "S" : "N";
                    break;
            }

            return dms;
        }

        private enum CoordinateType
        {
            Longitude,
            Latitude,
        }

        private struct CartesianCoordinate
        {
            public double X { get; set; }
            public double Y { get; set; }
            public double Z { get; set; }

            /// <summary>
            /// Useful for outputting the coordinates to a file for development purposes.
            /// </summary>
            public override string ToString()
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:0.0000},{1:0.0000},{2:0.0000}", X, Y, Z);
            }
        }

        /// <summary>
        /// Transforms GPS coordinates to Cartesian coordinates.
        /// </summary>
        private static CartesianCoordinate ToCartesianCoords(this GpsLocation location)
        {
            double lat = location.Latitude.ToRadians();
            double lon = location.Longitude.ToRadians();

            double latCos = Math.Cos(lat);

            return new CartesianCoordinate
                   {
                       X = latCos * Math.Cos(lon),
                       Y = latCos * Math.Sin(lon),
                       Z = Math.Sin(lat),
                   };
        }

        /// <summary>
        /// Transforms Cartesian coordinates to GPS coordinates.
        /// </summary>
        private static GpsLocation ToGpsLocation(this CartesianCoordinate coord)
        {
            double lat = Math.Atan2(coord.Z, Math.Sqrt(coord.X * coord.X + coord.Y * coord.Y)).ToDegrees();
            // Atan2 returns a longitude between -180 and 180, which the setter then keeps in that
            // same range.
            double lon = Math.Atan2(coord.Y, coord.X).ToDegrees();

            return new GpsLocation(lat, lon);
        }
    }

    /// <summary>
    /// Holds and represents GPS geographic location data.
    /// </summary>
    [JSViewModel]
    [SuppressMessage("Microsoft.Usage", "CA2218", Justification = "Override GetHashCode for equality comparer.")]
    public class GpsLocation : IFormattable
    {
        private double lat;
        private double lon;

        /// <summary>
        /// Required by the JSON serializer
        /// </summary>
        public GpsLocation() {}

        public GpsLocation(double latitude, double longitude) : this()
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        [Display("GpsLocation_Latitude", typeof(LocalizedText))]
        [Units("°", Precision = 1)]
        public double Latitude
        {
            get => lat;
            // The latitude is clamped into [-90, 90], so 95 is stored as 90 and the poles keep
            // their hemisphere.
            set => lat = Math.Max(-90d, Math.Min(90d, value));
        }

        [Display("GpsLocation_Longitude", typeof(LocalizedText))]
        [Units("°", Precision = 1)]
        public double Longitude
        {
            get => lon;
            // The longitude is wrapped into [-180, 180), so 190 is stored as -170 and 180 as -180.
            set => lon = (value + 180).Mod(360) - 180;
        }

        public DateTime? Timestamp { get; set; }

        #region Optional Parameters
        [Description("GpsLocation_Altitude_Description", typeof(LocalizedText))]
        public double? Altitude { get; set; }

        [Description("GpsLocation_Accuracy_Description", typeof(LocalizedText))]
        public double? Accuracy { get; set; }

        public GpsLock? GpsLock { get; set; }

        [Description("GpsLocation_Speed_Description", typeof(LocalizedText))]
        public double? Speed { get; set; }

        [Description("GpsLocation_Heading_Description", typeof(LocalizedText))]
        public double? Heading { get; set; }

        [Description("GpsLocation_Course_Description", typeof(LocalizedText))]
        public double? Course { get; set; }

        public int? VisibleSatelliteCount { get; set; }
        public int? TrackedSatelliteCount { get; set; }

        public double? Pdop { get; set; }
        public double? Hdop { get; set; }
        public double? Vdop { get; set; }
        #endregion

        /// <summary>
        /// Performs a deep copy of this instance.
        /// </summary>
        public GpsLocation Copy()
        {
            // Latitude and Longitude are set through their setters, which do not change values
            // that are already normalised.
            return new GpsLocation
                   {
                       // Basic Location Data
                       Latitude = Latitude,
                       Longitude = Longitude,
                       Timestamp = Timestamp,

                       // Optional data set by the iOS and Android implementations
                       Speed = Speed,
                       Course = Course,
                       GpsLock = GpsLock,
                       Pdop = Pdop,
                       Hdop = Hdop,
                       Vdop = Vdop,
                       Altitude = Altitude,
                       TrackedSatelliteCount = TrackedSatelliteCount,
                       VisibleSatelliteCount = VisibleSatelliteCount,
                       Accuracy = Accuracy,
                       Heading = Heading,
                   };
        }

        public override string ToString()
        {
            return ToString(null, CultureInfo.InvariantCulture);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            string formatString = format ?? string.Empty;

            switch (formatString)
            {
                case "":
                    // The default format writes "lat,lon" using the given provider, and this is
                    // the shape that Parse with the Decimal format reads back.
                    return string.Format(formatProvider, "{0},{1}", Latitude, Longitude);
                case "DMS":
                case "dms":
                    // Both DMS spellings ignore formatProvider and always print invariant text
                    // with whole seconds.
                    return this.ToDisplayString();
                default:
                    throw new FormatException(string.Format("GpsLocation does not support the '{0}' format string.", format));
            }
        }

        public static GpsLocation Parse(string value, GpsStringFormat format = GpsStringFormat.Decimal)
        {
            GpsLocation location = null;

            // A null or empty string returns null instead of throwing.
            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    string[] parts = value.Split(',');

                    switch (format)
                    {
                        case GpsStringFormat.Decimal:

                            // double.Parse reads invariant text here, matching what ToString()
                            // writes, so "lat,lon" reads back under any current culture.
                            double latitudeDecimal = double.Parse(parts[0], CultureInfo.InvariantCulture);
                            double longitudeDecimal = double.Parse(parts[1], CultureInfo.InvariantCulture);

                            location = new GpsLocation(latitudeDecimal, longitudeDecimal);
                            break;

                        case GpsStringFormat.Nmea:

                            double latitudeNmea = FromNmeaString(parts[0]);
                            double longitudeNmea = FromNmeaString(parts[1]);

                            location = new GpsLocation(latitudeNmea, longitudeNmea);
                            break;

                        default:
                            throw new NotSupportedException(string.Format("Parsing GPS locations using the {0} format is not supported.", format.ToDisplayString()));
                    }
                }
                catch (Exception)
                {
                    throw new FormatException(string.Format("Unable to parse '{0}' as a {1} GPS location.", value, format.ToDisplayString()));
                }
            }

            return location;
        }

        public override bool Equals(object obj)
        {
            var other = obj as GpsLocation;
            if (other != null)
            {
                // Equality compares hash codes, so two different coordinates whose hashes collide
                // also count as equal; none of the optional fields take part.
                return GetHashCode().Equals(other.GetHashCode());
            }

            return false;
        }

        public override int GetHashCode()
        {
            return Tuple.Create(Latitude, Longitude).GetHashCode();
        }

        /// <summary>
        /// Converts a GPS coordinate encoded in the NMEA format to a <see cref="double" />.
        /// </summary>
        /// <param name="coordinate">A GPS coordinate encoded in the NMEA format.</param>
        /// <returns>A <see cref="double" /> representation of the GPS coordinate.</returns>
        private static double FromNmeaString(string coordinate)
        {
            // The two digits before the decimal point are minutes, so "4807.038" splits into 48
            // degrees and 07.038 minutes.
            int offset = coordinate.IndexOf(".") - 2;
            offset = Math.Max(0, offset);

            int degrees = int.Parse(coordinate.Substring(0, offset));
            double minutes = double.Parse(coordinate.Substring(offset), CultureInfo.InvariantCulture);

            if (!coordinate.StartsWith("-"))
            {
                // For a leading minus sign, "-4807.038" gives -48 - 0.1173 = -48.1173.
                return degrees + (minutes / 60);
            }
            return degrees - (minutes / 60);
        }
    }
}
