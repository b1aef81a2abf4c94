/*
 * Builds a multi-binding that shows a property's value in its configured display unit and, when
 * the binding writes back, turns edited text into the storage unit. Path is split into the owner
 * path and the full value path, and one binding is made for each. DisplayValueMultiConverter keeps
 * the PropertyInfo found by Convert, and ConvertBack depends on it. Until Convert has run with a
 * non-null owner and value, ConvertBack leaves the source unchanged.
 */
using Sylenix.CS.Universal.Models;
using Sylenix.Linq;
using Sylenix.Reflection;
using Sylenix.Serialization.Extensions;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.SensorTypes.Units;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.MarkupExtensions
{
    [ContentProperty(nameof(Path))]
    public class DisplayValueBinding : IMarkupExtension<BindingBase>
    {
        public string Path { get; set; }

        /// <summary>
        /// Passed to the converter as appendUnits; it is on unless XAML turns it off.
        /// </summary>
        public bool IncludeUnits { get; set; } = true;

        /// <summary>
        /// Copied to the MultiBinding. ConvertBack is only reached in a mode that writes back to
        /// the source, such as TwoWay.
        /// </summary>
        public BindingMode Mode { get; set; }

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

            var pathComponents = Path.Split('.');
            var propertyName = pathComponents.Last();
            // "Sensor.Reading" gives the property "Reading" and the owner path "Sensor".
            var objectPathComponents = pathComponents.Reverse().Skip(1).Reverse();

            return new MultiBinding
            {
                Converter = new DisplayValueMultiConverter(propertyName, IncludeUnits),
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
                },
                Mode = Mode
            };
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }

    internal partial class DisplayValueMultiConverter : IMultiValueConverter
    {
        private readonly string propertyName;
        private readonly bool appendUnits;
        /// <summary>
        /// Source of the chosen display units; the two-argument constructor uses
        /// Core.Settings.Instance.
        /// </summary>
        private readonly IDisplayUnitSettings displayUnitSettings;

        /// <summary>
        /// Written by Convert and read by ConvertBack. Each ProvideValue creates its own converter,
        /// so this state is never shared between bindings.
        /// </summary>
        private PropertyInfo propertyInfo;

        public DisplayValueMultiConverter(string propertyName, bool appendUnits) : this(propertyName, appendUnits, Core.Settings.Instance) { }

        public DisplayValueMultiConverter(string propertyName, bool appendUnits, IDisplayUnitSettings displayUnitSettings)
        {
            this.propertyName = propertyName;
            this.appendUnits = appendUnits;
            this.displayUnitSettings = displayUnitSettings;
        }

        /// <summary>
        /// values[0] is the owner and values[1] the value. The property is looked up on the
        /// owner's runtime type and the value shown in its display unit; a null owner or value
        /// shows nothing.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length != 2 || values[0] == null || values[1] == null)
            {
                return null;
            }

            this.propertyInfo = values[0].GetType().GetProperty(this.propertyName);
            // If the property is missing on the owner's type, PropertyInfo is null and there is no
            // unit, so the value is shown through its ToString.
            var displayUnit = this.propertyInfo?.GetDisplayUnit(this.displayUnitSettings);

            return displayUnit != default(Unit) ? displayUnit.ToDisplayValue(values[1], this.appendUnits) : values[1].ToString();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Slot 0 is the owner binding and is never written back; slot 1 carries the new value
            // for the property.
            var returnValues = new object[] 
            { 
                Binding.DoNothing,
                Binding.DoNothing
            };

            if (this.propertyInfo == null)
            {
                // return the orginal value
                return returnValues;
            }

            if (value == null)
            {
                // return the orginal value
                return returnValues;
            }

            var displayedValue = value as string;

            if (displayedValue == null)
            {
                throw new NotSupportedException($"{nameof(DisplayValueMultiConverter)} does not support converting values of type '{value.GetType().Name}'.");
            }

            // Text is parsed with the binding culture, so under a culture with a decimal comma
            // "12,5" reads as 12.5. That number is then converted to the storage unit.
            if (double.TryParse(displayedValue, NumberStyles.Any, culture, out var displayValue))
            {
                var displayUnit = this.propertyInfo.GetDisplayUnit(this.displayUnitSettings);
                // Without a unit, the original string is kept, and ChangeType turns it into the
                // source type; for example, "3" becomes an int 3.
                var storageValue = displayUnit != default(Unit) ? displayUnit.ToStorageUnit(displayValue) : value;

                // targetTypes[1] is the type the source property expects.
                returnValues[1] = System.Convert.ChangeType(storageValue, targetTypes[1]);
            }
            else
            {
                // Other text that is not numeric, and empty text on a property that is not
                // nullable, leave both slots as DoNothing, so the source keeps its value.
                if (string.IsNullOrEmpty(displayedValue))
                {
                    // if the value was an empty string and the property is nullable then return null
                    if (propertyInfo.PropertyType.IsNullableType())
                    {
                        returnValues[1] = null;
                    }
                }
            }

            return returnValues;
        }
    }
}
