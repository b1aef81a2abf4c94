/*
 * Holds an immutable pair of warning and alarm levels with value equality. Two thresholds built
 * from the same numbers, such as (50, 100) and (50, 100), compare equal and give the same hash.
 */
namespace BraviTra.Core.ViewModels
{
    public class ThresholdViewModel
    {
        public ThresholdViewModel(double warning, double alarm)
        {
            Warning = warning;
            Alarm = alarm;
        }

        public double Warning { get; }

        public double Alarm { get; }

        public override bool Equals(object? obj)
        {
            // Because the comparison uses ==, a threshold holding NaN is not equal even to itself.
            return obj is ThresholdViewModel model &&
                   Warning == model.Warning &&
                   Alarm == model.Alarm;
        }

        public override int GetHashCode()
        {
            int hashCode = 520402273;
            hashCode = hashCode * -1521134295 + Warning.GetHashCode();
            hashCode = hashCode * -1521134295 + Alarm.GetHashCode();
            return hashCode;
        }

        public override string ToString()
        {
            return $"{nameof(Warning)}: {Warning}, {nameof(Alarm)}: {Alarm}";
        }
    }
}
