/*
 * Compares a bound value with the converter parameter and returns the outcome in the target type.
 * IsEqualTo is also used by the greater-or-equal converter.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    public class IsEqualToConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return BooleanConverter.Convert(IsEqualTo(value, parameter), targetType);
        }

        /// <summary>
        /// Selecting (true) sets the source to the parameter; clearing leaves the source as it is.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is true ? parameter : Binding.DoNothing;
        }

        /// <summary>
        /// For double, decimal and int values, the parameter text is parsed into the same type with
        /// invariant culture. Strings compare with the parameter's ToString, and any other type
        /// falls back to object.Equals.
        /// </summary>
        internal static bool IsEqualTo(object value, object parameter)
        {
            if (value is Enum)
            {
                // An enum matches by number or by name. For a member whose value is 2, the
                // parameter "2" matches through decimal; a parameter that is not numeric, such as
                // "Red", is compared with the member's name.
                var v = parameter.ToString();

                if (decimal.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal decV))
                {
                    return System.Convert.ToDecimal(value) == decV;
                }
                else
                {
                    return value.ToString() == v;
                }
            }
            else if (value is double)
            {
                return (double)value == double.Parse(parameter.ToString(), CultureInfo.InvariantCulture);
            }
            else if (value is decimal)
            {
                return (decimal)value == decimal.Parse(parameter.ToString(), CultureInfo.InvariantCulture);
            }
            else if (value is int)
            {
                return (int)value == int.Parse(parameter.ToString(), CultureInfo.InvariantCulture);
            }
            else if (value is string)
            {
                return (string)value == parameter.ToString();
            }
            else
            {
                return object.Equals(value, parameter);
            }
        }
    }
}
