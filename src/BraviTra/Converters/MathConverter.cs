/*
 * Binding converter that evaluates an arithmetic expression taken from the parameter, after
 * putting the bound values in place of x, y and z. DataTable.Compute serves as the expression
 * engine. The single-value Convert wraps its value in an array and calls the multi-value path, so
 * both kinds of binding share one substitution and conversion routine.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    /// <summary>
    /// Works out the arithmetic expression in the parameter, such as "x+1" or "(x * y) + z": x, y
    /// and z stand for the first, second and third value. Null values give null.
    /// </summary>
    public class MathConverter : IValueConverter, IMultiValueConverter
    {
        /// <summary>
        /// Position decides the variable: value 0 fills x, value 1 fills y and value 2 fills z. Any
        /// values after the third are never substituted.
        /// </summary>
        private static readonly string[] VARIABLES = { "x", "y", "z" };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(new[] { value }, targetType, parameter, culture);
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // One null or unset value makes the whole result null, and the expression is not
            // evaluated.
            if (values.Any(m => m == null || m == BindableProperty.UnsetValue))
            {
                return null;
            }

            var expression = (string)parameter;
            for (int i = 0; i < values.Length && i < VARIABLES.Length; i++)
            {
                var number = System.Convert.ToDouble(values[i], CultureInfo.InvariantCulture);
                // Each number is inserted as invariant round-trip text in parentheses, so
                // culture-specific decimal commas never reach the expression. For example, x = -2
                // turns "x*x" into "(-2)*(-2)", which gives 4.
                expression = expression.Replace(VARIABLES[i], "(" + number.ToString("R", CultureInfo.InvariantCulture) + ")");
            }

            var result = new DataTable().Compute(expression, null);

            if (targetType == typeof(string))
            {
                return System.Convert.ToString(result, culture);
            }

            // A string target was formatted above with the binding culture; an object target gets
            // the computed value unchanged; any other target is converted with the invariant
            // culture.
            return targetType == typeof(object) ? result : System.Convert.ChangeType(result, targetType, CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
