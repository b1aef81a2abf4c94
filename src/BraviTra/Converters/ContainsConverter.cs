/*
 * Tells whether the first bound value is an element of the second, shaped for the target type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    public class ContainsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var result = false;

            // Exactly two values are required, and the second must be enumerable; any other shape
            // gives false.
            if (values.Length == 2 && values[1] is IEnumerable enumerable)
            {
                // Contains uses default equality, so values[0] = 2 checked against a list of 1, 2,
                // 3 gives true.
                result = enumerable.Cast<object>().Contains(values[0]);
            }

            return BooleanConverter.Convert(result, targetType);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
