using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    /// <summary>
    /// Formats the value with the format in the parameter, such as "{0:P2}"; without one an enum
    /// shows its display text and anything else its ToString. Null stays null.
    /// </summary>
    public class StringFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            if (parameter is string format)
            {
                return string.Format(culture, format, value);
            }

            return value is Enum enumValue ? enumValue.ToDisplayString() : value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// The first value is the format, and the rest are its arguments: {0} is the second value.
    /// A null format gives null.
    /// </summary>
    public class StringFormatMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(values.FirstOrDefault() is string format))
            {
                return null;
            }

            return string.Format(culture, format, values.Skip(1).ToArray());
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
