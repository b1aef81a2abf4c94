using System;
using System.Globalization;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    /// <summary>
    /// Shows a UTC date in local time, formatted with the format in the parameter (such as
    /// "{0:d} {0:HH\:mm}") when there is one. Null stays null.
    /// </summary>
    public class ToLocalTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime dateTime))
            {
                return null;
            }

            var localTime = dateTime.ToLocalTime();

            return parameter is string format ? string.Format(culture, format, localTime) : localTime;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
