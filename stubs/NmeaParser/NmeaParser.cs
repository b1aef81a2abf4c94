// Stand-in for NmeaParser (SharpGIS): parses NMEA 0183 GGA, GSA, GSV and RMC sentences, checking the checksum.
using System;
using System.Globalization;
using System.Linq;

namespace NmeaParser.Messages
{
    /// <summary>One NMEA sentence; Parse returns the typed sentence, or an <see cref="UnknownMessage"/>.</summary>
    public abstract class NmeaMessage
    {
        protected NmeaMessage(string messageType, string[] values)
        {
            MessageType = messageType;
            Values = values;
        }

        /// <summary>The address field, talker and sentence formatter (for example GPGGA).</summary>
        public string MessageType { get; }

        public string[] Values { get; }

        public static NmeaMessage Parse(string message)
        {
            if (string.IsNullOrEmpty(message) || message[0] != '$')
                throw new ArgumentException("An NMEA sentence starts with '$'.", nameof(message));
            message = message.TrimEnd('\r', '\n');
            var star = message.LastIndexOf('*');
            var body = star < 0 ? message.Substring(1) : message.Substring(1, star - 1);
            if (star >= 0)
            {
                if (!byte.TryParse(message.Substring(star + 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var checksum))
                    throw new ArgumentException("The NMEA checksum is not a hexadecimal byte.", nameof(message));
                var computed = body.Aggregate((byte)0, (sum, c) => (byte)(sum ^ c));
                if (computed != checksum)
                    throw new ArgumentException($"Invalid NMEA message: checksum {checksum:X2} does not match {computed:X2}.", nameof(message));
            }
            var fields = body.Split(',');
            var type = fields[0];
            var values = fields.Skip(1).ToArray();
            var formatter = type.Length >= 3 ? type.Substring(type.Length - 3) : type;
            return formatter switch
            {
                "GGA" => new Gga(type, values),
                "GSA" => new Gsa(type, values),
                "GSV" => new Gsv(type, values),
                "RMC" => new Rmc(type, values),
                _ => new UnknownMessage(type, values),
            };
        }

        internal static string Field(string[] values, int index) => index < values.Length ? values[index] : string.Empty;

        internal static double ParseDouble(string[] values, int index)
            => double.TryParse(Field(values, index), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : double.NaN;

        internal static int ParseInt(string[] values, int index)
            => int.TryParse(Field(values, index), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : 0;

        /// <summary>Degrees from (d)ddmm.mmmm and a hemisphere letter; NaN when empty.</summary>
        internal static double ParseCoordinate(string[] values, int index)
        {
            var text = Field(values, index);
            var dot = text.IndexOf('.');
            var minutesStart = (dot < 0 ? text.Length : dot) - 2;
            if (minutesStart < 0 || !double.TryParse(text.Substring(minutesStart), NumberStyles.Float, CultureInfo.InvariantCulture, out var minutes)
                || !int.TryParse(text.Substring(0, minutesStart), NumberStyles.Integer, CultureInfo.InvariantCulture, out var degrees))
                return double.NaN;
            var value = degrees + minutes / 60;
            var hemisphere = Field(values, index + 1);
            return hemisphere == "S" || hemisphere == "W" ? -value : value;
        }
    }

    public class UnknownMessage : NmeaMessage
    {
        public UnknownMessage(string type, string[] values) : base(type, values) { }
    }

    /// <summary>Global positioning system fix data.</summary>
    public class Gga : NmeaMessage
    {
        public Gga(string type, string[] values) : base(type, values)
        {
            NumberOfSatellites = ParseInt(values, 6);
            Altitude = ParseDouble(values, 8);
            AltitudeUnits = Field(values, 9);
        }

        public int NumberOfSatellites { get; }
        public double Altitude { get; }
        public string AltitudeUnits { get; }
    }

    /// <summary>Dilution of precision and active satellites.</summary>
    public class Gsa : NmeaMessage
    {
        public Gsa(string type, string[] values) : base(type, values)
        {
            Fix = (FixType)ParseInt(values, 1);
            Pdop = ParseDouble(values, 14);
            Hdop = ParseDouble(values, 15);
            Vdop = ParseDouble(values, 16);
        }

        public FixType Fix { get; }
        public double Pdop { get; }
        public double Hdop { get; }
        public double Vdop { get; }

        public enum FixType
        {
            NoFix = 1,
            Fix2D = 2,
            Fix3D = 3,
        }
    }

    /// <summary>Satellites in view.</summary>
    public class Gsv : NmeaMessage
    {
        public Gsv(string type, string[] values) : base(type, values)
        {
            SatellitesInView = ParseInt(values, 2);
        }

        public int SatellitesInView { get; }
    }

    /// <summary>Recommended minimum specific GNSS data.</summary>
    public class Rmc : NmeaMessage
    {
        public Rmc(string type, string[] values) : base(type, values)
        {
            Latitude = ParseCoordinate(values, 2);
            Longitude = ParseCoordinate(values, 4);
            Speed = ParseDouble(values, 6);
            Course = ParseDouble(values, 7);
            var time = Field(values, 0);
            var date = Field(values, 8);
            if (time.Length >= 6 && date.Length == 6
                && DateTime.TryParseExact(date + time.Substring(0, 6), "ddMMyyHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var fix))
            {
                var fraction = time.Length > 6 && double.TryParse("0" + time.Substring(6), NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0;
                FixTime = new DateTimeOffset(fix, TimeSpan.Zero).AddSeconds(fraction);
            }
        }

        public DateTimeOffset FixTime { get; }
        public double Latitude { get; }
        public double Longitude { get; }
        /// <summary>Speed over ground in knots.</summary>
        public double Speed { get; }
        public double Course { get; }
    }
}
