/*
 * Builds a multi-binding that shows the display unit name of the property at the end of Path. One
 * binding supplies the object that owns the property, and the other supplies the property value.
 * The nested converter reads the unit from the owner's runtime type whenever both values are
 * non-null, and otherwise shows nothing.
 */
using QualaNor.SensorTypes.Units;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Sylenix.Linq;

namespace BraviTra.MarkupExtensions
{
    [ContentProperty(nameof(Path))]
    public class DisplayUnitBinding : IMarkupExtension<BindingBase>
    {
        public string Path { get; set; }

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException(nameof(serviceProvider));
            }

            if (string.IsNullOrEmpty(Path))
            {
                throw new ArgumentException("DisplayValueBinding must have a Path.");
            }

            // "Sensor.Reading" yields the property "Reading" and the owner path "Sensor". A single
            // segment such as "Reading" leaves an empty owner path.
            var pathComponents = Path.Split('.');
            var propertyName = pathComponents.Last();
            var objectPathComponents = pathComponents.Reverse().Skip(1).Reverse();

            return new MultiBinding
            {
                Converter = new DisplayUnitMultiConverter(propertyName),
                Bindings = new[]
                {
                    new Binding
                    {
                        Path = objectPathComponents.StringJoin(".")
                    },
                    new Binding
                    {
                        Path = Path
                    }
                }
            };
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }

        private class DisplayUnitMultiConverter : IMultiValueConverter
        {
            private readonly string propertyName;

            /// <summary>
            /// Refreshed on each Convert from the runtime type of values[0].
            /// </summary>
            private PropertyInfo propertyInfo;

            public DisplayUnitMultiConverter(string propertyName)
            {
                this.propertyName = propertyName;
            }

            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            {
                string displayUnit = null;

                // The value must be non-null as well, so a null property value shows no unit even
                // when the owner is known.
                if (values.Length == 2 && 
                    values[0] != null && values[1] != null)
                {
                    // The lookup uses the owner's runtime type, so a subclass's own property and
                    // its metadata are used.
                    propertyInfo = values[0].GetType().GetProperty(propertyName);
                    displayUnit = propertyInfo.GetDisplayUnit().DisplayName;
                }

                return displayUnit;
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}
