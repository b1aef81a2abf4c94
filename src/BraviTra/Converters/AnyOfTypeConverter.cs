/*
 * Tells whether a bound collection holds at least one item whose runtime type is assignable to the
 * Type given as the converter parameter. It logs its counts at debug level and always returns a
 * plain bool, without going through BooleanConverter.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Sylenix.Linq;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Xamarin.Forms;

namespace BraviTra.Converters
{
    public class AnyOfTypeConverter : IValueConverter
    {
        private static ILogger log => LogHelper.GetLogger<AnyOfTypeConverter>();

        /// <summary>
        /// The parameter must be a Type or an exception is thrown. A null or empty collection gives
        /// false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            if (!(parameter is Type conversionType))
            {
                throw new ArgumentException($"{nameof(AnyOfTypeConverter)} requires a Type parameter.", nameof(parameter));
            }

            var items = (System.Collections.Generic.IEnumerable<object>)value;

            if (items == null)
            {
                log.Debug(m => m("Collection is null, so there are no items are of type {0}.", conversionType.Name), null);

                return false;
            }

            if (!items.Any())
            {
                log.Debug(m => m("Collection is empty, so there are no items are of type {0}.", conversionType.Name), null);

                return false;
            }

            // Null items keep a null entry here so the log line can list them as "null". They are
            // left out of the count below.
            var itemTypes = items.Select(m => m?.GetType());

            // IsAssignableFrom also counts subclasses and implementers: with typeof(View) as the
            // parameter, a Label item counts.
            var ofTypeCount = itemTypes.Where(m => m != null).Count(m => conversionType.IsAssignableFrom(m));

            log.Debug(
                m => m(
                    "{0} out of {1} items in the collection are of type '{2}'. (itemTypes: [{3}])",
                    ofTypeCount,
                    items.Count(),
                    conversionType.Name,
                    itemTypes.Select(a => a?.Name ?? "null").StringJoin(", ")),
                null);

            return ofTypeCount > 0;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
