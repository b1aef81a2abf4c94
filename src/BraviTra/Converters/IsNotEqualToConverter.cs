/*
 * Binding converter that reports whether the bound value differs from the parameter. It negates
 * the IsEqualToConverter check, so the two converters always give opposite answers for the same
 * input.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    public class IsNotEqualToConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return BooleanConverter.Convert(!IsEqualToConverter.IsEqualTo(value, parameter), targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
