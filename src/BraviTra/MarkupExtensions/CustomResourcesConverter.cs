using QualaNor.Client.Shared.Extensions;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Client.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace BraviTra.MarkupExtensions
{
    /// <summary>
    /// Picks one text out of the custom resources: the value is the CustomResources collection and
    /// the parameter the resource key. A customised text wins over the built-in default; a key
    /// with neither gives null.
    /// </summary>
    public class CustomResourcesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var key = (string)parameter;

            if (value is IEnumerable<ICustomResource> customResources && customResources.TryGetCustomResource(key, out var customValue))
            {
                return customValue;
            }

            return CustomResourceManager.TryGetDefaultValue(key, out var defaultValue) ? defaultValue : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
