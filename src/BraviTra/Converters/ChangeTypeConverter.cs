/*
 * Converts a bound value to the target type, with a separate path from SimpleColor to a Forms
 * Color.
 */
using Sylenix;
using Sylenix.CS.Universal.Models;
using QualaNor.SensorTypes.Units;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    public class ChangeTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                // Null is passed to GetDefaultValue for the target type instead of going to
                // ChangeType.
                return targetType.GetDefaultValue();
            }
            else if (value is SimpleColor simpleColor && targetType == typeof(Color))
            {
                // The components are cast to int, so the integer overload of FromRgba is used.
                return Color.FromRgba((int)simpleColor.R, (int)simpleColor.G, (int)simpleColor.B, (int)simpleColor.A);
            }

            // ChangeType needs an IConvertible value; for example, int 3 to double gives 3.0.
            return System.Convert.ChangeType(value, targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
