using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    public class OrConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only true bools count; null and any other value count as false.
            return BooleanConverter.Convert(values.OfType<bool>().Any(m => m), targetType);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
