/*
 * Yields a property's display name as a plain string when the XAML loads, optionally followed by
 * its display unit.
 */
using Sylenix.CS.Universal.Models;
using Sylenix.Reflection;
using QualaNor.SensorTypes.Units;
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Xaml;

namespace BraviTra.MarkupExtensions
{
    public class DisplayBinding : IMarkupExtension
    {
        public Type Type { get; set; }

        public string Member { get; set; }

        public bool IncludeUnits { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException(nameof(serviceProvider));
            }

            // Type and a bare property name are both required; a dotted path is rejected.
            if (Type == null || string.IsNullOrEmpty(Member) || Member.Contains("."))
            {
                throw new ArgumentException("Syntax for x:DisplayBinding is Type={x:Type [className]} Member=[propertyName]");
            }

            // Type.GetProperty without binding flags finds public properties only.
            var propertyInfo = Type.GetProperty(Member);

            if (propertyInfo == null)
            {
                throw new ArgumentException($"No property or field found for {Member} in {Type}.");
            }

            var displayName = propertyInfo.GetDisplayName();

            if (IncludeUnits)
            {
                var unit = propertyInfo.GetDisplayUnit();

                if (unit != null)
                {
                    // A display name of "Speed" with a unit named "km/h" gives "Speed (km/h)";
                    // when there is no unit, the name stays as it is.
                    displayName += " (" + unit.DisplayName + ")";
                }
            }

            return displayName;
        }
    }
}
