/*
 * Two binding converters test the bound value against null, one for null and one for not null. The
 * parameter is ignored, and the bool result is handed to BooleanConverter.Convert for the
 * binding's target type.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    public class IsNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a real null counts here; an empty string or an empty collection is not null.
            return BooleanConverter.Convert(value == null, targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class IsNotNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return BooleanConverter.Convert(value != null, targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
