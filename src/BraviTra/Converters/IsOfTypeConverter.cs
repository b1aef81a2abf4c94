using System;
using System.Globalization;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    public class IsOfTypeConverter : IValueConverter
    {
        /// <summary>
        /// True when the value is an instance of the Type parameter, a subclass or an
        /// implementation of it; null is of no type.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(parameter is Type type))
            {
                throw new ArgumentException($"{nameof(IsOfTypeConverter)} requires a Type parameter.", nameof(parameter));
            }

            return BooleanConverter.Convert(type.IsInstanceOfType(value), targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
