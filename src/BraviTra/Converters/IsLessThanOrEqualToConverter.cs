/*
 * Binding converter that reports whether the bound value is at most the parameter, as the negation
 * of the greater-than check.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    internal class IsLessThanOrEqualToConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Equal values are not greater, so value 5 with parameter 5 gives true.
            return BooleanConverter.Convert(!IsGreaterThanConverter.IsGreaterThan(value, parameter), targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
