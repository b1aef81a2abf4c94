/*
 * Binding converters that test whether the bound value is null or empty. Empty means a zero-length
 * string or a sequence with no items, and the string case is matched before the general sequence
 * case. The shared IsNullOrEmpty helper holds that rule, and the Not variant negates it, so the
 * pair always give opposite answers.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    public class IsNullOrEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter is ignored. For example, an empty list gives true, a list with one
            // item gives false, and the number 0 gives false because it is neither a string nor a
            // sequence.
            return BooleanConverter.Convert(IsNullOrEmpty(value), targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Null, an empty string and a collection without items are empty; any other value is
        /// not.
        /// </summary>
        internal static bool IsNullOrEmpty(object value) => value switch
        {
            null => true,
            string text => text.Length == 0,
            IEnumerable items => !items.GetEnumerator().MoveNext(),
            _ => false,
        };
    }

    public class IsNotNullOrEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Reuses the same helper instead of repeating the checks.
            return BooleanConverter.Convert(!IsNullOrEmptyConverter.IsNullOrEmpty(value), targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
