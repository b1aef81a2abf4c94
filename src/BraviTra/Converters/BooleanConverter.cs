/*
 * Turns a bool into the binding's target type and serves as the shared output step for the other
 * boolean converters.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    public class BooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null is read as false; any other value that is not a bool fails the cast.
            return Convert((bool)(value ?? false), targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A bool or object target gets the bool itself, int gets 1 or 0, and double gets 1.0 or
        /// 0.0. Any other target type throws NotImplementedException.
        /// </summary>
        internal static object Convert(bool value, Type targetType)
        {
            if (targetType == typeof(bool) || targetType == typeof(object))
            {
                return value;
            }

            if (targetType == typeof(int))
            {
                return value ? 1 : 0;
            }

            if (targetType == typeof(double))
            {
                return value ? 1.0 : 0.0;
            }

            throw new NotImplementedException();
        }
    }
}
