/*
 * Picks one element from a bound sequence by an index given as the converter parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    public class ElementAtOrDefaultConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null source stays null, and the parameter is never read.
            object returnValue = null;

            if (value != null)
            {
                if (!(value is IEnumerable))
                {
                    throw new NotSupportedException($"The {nameof(ElementAtOrDefaultConverter)} cannot convert values of type '{value?.GetType().FullName}'.");
                }

                // The parameter is read through its string form, so the XAML text "2" and the int
                // 2 both select the third element.
                var index = int.Parse(parameter?.ToString());
                // ElementAtOrDefault gives null for an index past the end, such as index 5 on
                // three items.
                returnValue = ((IEnumerable)value).Cast<object>().ElementAtOrDefault(index);
            }

            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
