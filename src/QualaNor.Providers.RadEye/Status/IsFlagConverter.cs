/*
 * Reports whether a StatusFlags value has the flag passed as the converter parameter, giving false
 * when no parameter is set; converting back always throws NotSupportedException.
 */
using BinarySerialization;
using System;

namespace QualaNor.Providers.RadEye.Status
{
    class IsFlagConverter : IValueConverter
    {
        public object Convert(object value, object parameter, BinarySerializationContext context)
        {
            var flags = (StatusFlags)value;
            return (parameter != null) && flags.HasFlag((StatusFlags)parameter);
        }

        public object ConvertBack(object value, object parameter, BinarySerializationContext context)
        {
            throw new NotSupportedException("The 'IsFlag' value converter does not support converting back.");
        }
    }
}
