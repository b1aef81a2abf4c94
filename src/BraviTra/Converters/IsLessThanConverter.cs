/*
 * Binding converter that tells whether the bound value is less than the parameter. It has no
 * comparison of its own and builds the answer from the greater-than and equal-to checks of its
 * sibling converters.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    internal class IsLessThanConverter : IValueConverter
    {
        /// <summary>
        /// Less than means neither greater nor equal: with value 3 and parameter 5, 3 is not
        /// greater and not equal, so the result is true.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The types IsGreaterThan does not support throw here too.
            return BooleanConverter.Convert(
                !IsGreaterThanConverter.IsGreaterThan(value, parameter) && !IsEqualToConverter.IsEqualTo(value, parameter),
                targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
