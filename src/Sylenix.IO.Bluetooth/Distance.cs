using System;

namespace Sylenix.IO.Bluetooth
{
    /// <summary>
    /// Length stored as a signed 64-bit tick count where one tick is a picometre, so one metre is
    /// 10^12 ticks and the range is roughly plus or minus 9.2 million metres.
    /// </summary>
    public struct Distance
    {
        /// <summary>
        /// Represents the number of ticks in 1 nanometer.
        /// </summary>
        public const long TicksPerNanometer = 1000;

        /// <summary>
        /// Represents the number of ticks in 1 micrometer.
        /// </summary>
        public const long TicksPerMicrometer = 1000000;

        /// <summary>
        /// Represents the number of ticks in 1 millimeter.
        /// </summary>
        public const long TicksPerMillimeter = 1000000000;

        /// <summary>
        /// Represents the number of ticks in 1 centimeter.
        /// </summary>
        public const long TicksPerCentimeter = 10000000000;

        /// <summary>
        /// Represents the number of ticks in 1 meter.
        /// </summary>
        public const long TicksPerMeter = 1000000000000;

        private readonly long _ticks;

        public Distance(long ticks)
        {
            _ticks = ticks;
        }

        /// <summary>
        /// Unlike the other operations, the From methods and the cast in Interval do not check
        /// overflow, so these limits are not enforced there.
        /// </summary>
        public static readonly Distance MaxValue = new Distance(long.MaxValue);

        public static readonly Distance MinValue = new Distance(long.MinValue);

        public static Distance FromNanometers(double value) => Interval(value, TicksPerNanometer);

        public static Distance FromMicrometers(double value) => Interval(value, TicksPerMicrometer);

        public static Distance FromMillimeters(double value) => Interval(value, TicksPerMillimeter);

        public static Distance FromCentimeters(double value) => Interval(value, TicksPerCentimeter);

        public static Distance FromMeters(double value) => Interval(value, TicksPerMeter);

        /// <summary>
        /// Divides by ticks per nanometre as a double; for example 1,500,000 ticks gives 1500
        /// nanometres.
        /// </summary>
        public double TotalNanometers => _ticks / (TicksPerMillimeter / 1000000.0);

        public double TotalMicrometers => _ticks / (TicksPerMillimeter / 1000.0);

        public double TotalMillimeters => _ticks / (TicksPerMillimeter / 1.0);

        public double TotalCentimeters => _ticks / (TicksPerCentimeter / 1.0);

        public double TotalMeters => _ticks / (TicksPerMeter / 1.0);

        /// <summary>
        ///  Returns a new Distance that has the value of the specified Distance with the opposite sign.
        /// </summary>
        public static Distance operator -(Distance distance)
        {
            // long.MinValue has no positive counterpart, so negating it would wrap back to itself.
            if (distance._ticks == MinValue._ticks)
                throw new OverflowException("Distance too small.");
            return new Distance(-distance._ticks);
        }

        /// <summary>
        /// Subtracts one specified Distance from another.
        /// </summary>
        public static Distance operator -(Distance distance1, Distance distance2) => distance1.Subtract(distance2);

        /// <summary>
        ///  Returns a new Distance that has the value of the specified Distance with the same sign.
        /// </summary>
        public static Distance operator +(Distance distance) => distance;

        /// <summary>
        /// Adds two specified Distance instances.
        /// </summary>
        public static Distance operator +(Distance distance1, Distance distance2) => distance1.Add(distance2);

        /// <summary>
        /// Determines whether two specified Distance instances are the same.
        /// </summary>
        public static bool operator ==(Distance distance1, Distance distance2) => distance1._ticks == distance2._ticks;

        /// <summary>
        /// Determines whether two specified Distance instances are different.
        /// </summary>
        public static bool operator !=(Distance distance1, Distance distance2) => distance1._ticks != distance2._ticks;

        /// <summary>
        /// Determines whether distance1 is shorter than distance2.
        /// </summary>
        public static bool operator <(Distance distance1, Distance distance2) => distance1._ticks < distance2._ticks;

        /// <summary>
        /// Determines whether distance1 is shorter than or equal to distance2.
        /// </summary>
        public static bool operator <=(Distance distance1, Distance distance2) => distance1._ticks <= distance2._ticks;

        /// <summary>
        /// Determines whether distance1 is longer than distance2.
        /// </summary>
        public static bool operator >(Distance distance1, Distance distance2) => distance1._ticks > distance2._ticks;

        /// <summary>
        /// Determines whether distance1 is longer than or equal to distance2.
        /// </summary>
        public static bool operator >=(Distance distance1, Distance distance2) => distance1._ticks >= distance2._ticks;

        /// <summary>
        /// Adds two Distance values.
        /// </summary>
        public Distance Add(Distance distance)
        {
            // Arithmetic is unchecked, so overflow is detected from the sign bits below instead of
            // by an exception.
            long result = _ticks + distance._ticks;
            // Overflow if the ticks are both positive (or negative) and the result's sign is not the same as the ticks.
            // Throw an OverflowException in that case.
            if (((_ticks >> 63) == (distance._ticks >> 63)) && (_ticks >> 63) != (result >> 63))
                throw new OverflowException("Distance too long.");
            return new Distance(result);
        }

        /// <summary>
        /// Subtracts distance from this.
        /// </summary>
        public Distance Subtract(Distance distance)
        {
            // Subtraction can only overflow when the operands have opposite signs, for example
            // MaxValue minus a negative distance.
            long result = _ticks - distance._ticks;
            // Overflow if one value's sign is opposite the other's, and the result's sign is not the same as the first.
            // Throw an OverflowException in that case.
            if (((_ticks >> 63) != (distance._ticks >> 63)) && (_ticks >> 63) != (result >> 63))
                throw new OverflowException("Distance too long.");
            return new Distance(result);
        }

        /// <summary>
        /// Fractions of a tick are truncated toward zero, so FromMeters(1.5e-12) gives one tick.
        /// </summary>
        private static Distance Interval(double value, long scale)
        {
            // NaN would cast to an unspecified long, so it is rejected; infinities are not
            // checked.
            if (double.IsNaN(value))
                throw new ArgumentException("Value cannot be NaN.");
            var milliseconds = value * scale;
            var distance = new Distance((long)milliseconds);
            return distance;
        }

        public override bool Equals(object obj)
        {
            if (obj is Distance)
            {
                var distance = (Distance)obj;
                return _ticks == distance._ticks;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Equal distances have equal ticks and therefore equal hashes, matching Equals and ==.
            return -1359923458 + _ticks.GetHashCode();
        }

        public override string ToString()
        {
            return $"{TotalMeters}m";
        }
    }
}
