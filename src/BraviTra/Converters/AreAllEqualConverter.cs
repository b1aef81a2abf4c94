/*
 * Tells whether all bound values equal the first one under object.Equals, shaped for the target
 * type.
 */
using System;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    public class AreAllEqualConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null array makes the comparison null == false, so the result is false. An empty
            // array has no mismatch, so the result is true.
            return BooleanConverter.Convert(values?.Any(m => !object.Equals(m, values.First())) == false, targetType);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
