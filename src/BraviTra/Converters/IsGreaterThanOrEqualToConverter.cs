/*
 * Combines the greater-than and equality checks, so a bound value at or above the parameter gives
 * true.
 */
using System;
using System.Text;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    internal class IsGreaterThanOrEqualToConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // IsGreaterThan runs first and throws for types it does not handle, so only enum,
            // double, decimal and int values reach the equality check.
            return BooleanConverter.Convert(
                IsGreaterThanConverter.IsGreaterThan(value, parameter) || IsEqualToConverter.IsEqualTo(value, parameter),
                targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
