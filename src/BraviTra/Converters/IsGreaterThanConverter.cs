/*
 * Tests whether a bound number or enum is greater than the converter parameter and returns the
 * outcome in the target type. IsGreaterThan is shared with the greater-or-equal converter.
 */
using System;
using System.Globalization;
using System.Text;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    internal class IsGreaterThanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return BooleanConverter.Convert(IsGreaterThan(value, parameter), targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        internal static bool IsGreaterThan(object value, object parameter)
        {
            // Enums compare by their underlying number: a member with value 3 against the
            // parameter "2" gives true. The parameter must parse as a decimal here, so an enum
            // name throws NotSupportedException.
            if (value is Enum)
            {
                if (decimal.TryParse(parameter.ToString(), out var decimalParameter))
                {
                    return System.Convert.ToDecimal(value) > decimalParameter;
                }
                else
                {
                    throw new NotSupportedException(
                        $"Comparing values of type {value?.GetType().Name ?? "'null'"}" +
                        $" and {parameter?.GetType().Name ?? "'null'"}" +
                        $" is not supported by the {typeof(IsGreaterThanConverter).Name}.");
                }
            }
            else if (value is double)
            {
                // For double, decimal and int, the parameter text is parsed with invariant culture
                // into the same type, so "2.5" is read the same in any locale.
                return (double)value > double.Parse(parameter.ToString(), CultureInfo.InvariantCulture);
            }
            else if (value is decimal)
            {
                return (decimal)value > decimal.Parse(parameter.ToString(), CultureInfo.InvariantCulture);
            }
            else if (value is int)
            {
                return (int)value > int.Parse(parameter.ToString(), CultureInfo.InvariantCulture);
            }

            // Any other value type, null included, ends here with NotSupportedException.
            throw new NotSupportedException(
                $"Comparing values of type {value?.GetType().Name ?? "'null'"}" +
                $" and {parameter?.GetType().Name ?? "'null'"}" +
                $" is not supported by the {typeof(IsGreaterThanConverter).Name}.");
        }
    }
}
