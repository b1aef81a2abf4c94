/*
 * Negates a bound bool and hands the result to BooleanConverter for the target type.
 */
using System;
using System.Globalization;
using System.Text;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    public class BooleanInverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null is read as false before negation, so a null source yields true.
            return BooleanConverter.Convert(!(bool)(value ?? false), targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
