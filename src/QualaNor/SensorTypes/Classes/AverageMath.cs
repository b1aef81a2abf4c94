/*
 * Max, Min and Average over doubles, skipping NaN values. Each statistic has three overloads: a
 * first value plus a sequence, a params array, and the sequence form that does the work. The first
 * two only reshape their arguments and forward them.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace QualaNor.SensorTypes.Classes
{
    [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
    public static class AverageMath
    {
        /// <summary>
        /// Example: Max(2, new[] { 5, NaN }) forwards the sequence 2, 5, NaN, and the NaN is
        /// dropped, so it returns 5.
        /// </summary>
        public static double Max(double value1, IEnumerable<double> values)
        {
            return Max(new[] { value1 }.Concat(values));
        }

        public static double Max(params double[] values)
        {
            return Max(values.AsEnumerable());
        }

        /// <summary>
        /// This implementation ignores <see cref="double.NaN" /> values.
        /// </summary>
        public static double Max(IEnumerable<double> values)
        {
            // Starts as NaN, which is returned when the input is empty or all NaN, instead of the
            // exception LINQ Max throws on an empty sequence.
            double max = double.NaN;

            // The sequence is enumerated twice, once by Any and again by the filtered Max, so a
            // lazy source runs twice.
            if (values.Any(m => !double.IsNaN(m)))
            {
                max = values.Where(m => !double.IsNaN(m)).Max();
            }

            return max;
        }

        public static double Min(double value1, IEnumerable<double> values)
        {
            return Min(new[] { value1 }.Concat(values));
        }

        public static double Min(params double[] values)
        {
            return Min(values.AsEnumerable());
        }

        /// <summary>
        /// This implementation ignores <see cref="double.NaN" /> values.
        /// </summary>
        public static double Min(IEnumerable<double> values)
        {
            double min = double.NaN;

            if (values.Any(m => !double.IsNaN(m)))
            {
                min = values.Where(m => !double.IsNaN(m)).Min();
            }

            return min;
        }

        public static double Average(double value1, IEnumerable<double> values)
        {
            return Average(new[] { value1 }.Concat(values));
        }

        public static double Average(params double[] values)
        {
            return Average(values.AsEnumerable());
        }

        /// <summary>
        /// This implementation ignores <see cref="double.NaN" /> values.
        /// </summary>
        public static double Average(IEnumerable<double> values)
        {
            // Example: Average(1, NaN, 3) drops the NaN and returns 2, while Average(NaN) returns
            // NaN.
            double average = double.NaN;

            if (values.Any(m => !double.IsNaN(m)))
            {
                average = values.Where(m => !double.IsNaN(m)).Average();
            }

            return average;
        }
    }
}
