/*
 * Reports whether every bound value is true and shapes that answer for the target type through
 * BooleanConverter.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    public class AndConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a bool, null included, gives a plain false; an empty array
            // passes this check, and All then gives true.
            return values.Length != values.OfType<bool>().Count()
                ? false
                : BooleanConverter.Convert(values.Cast<bool>().All(m => m), targetType);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
