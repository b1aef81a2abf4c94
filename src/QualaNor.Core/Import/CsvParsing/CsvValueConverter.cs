using System;
using Sylenix;

namespace QualaNor.Core.Import.CsvParsing
{
	/// <summary>
	/// Converts values from CSV-strings to given type.
	/// </summary>
	public class CsvValueConverter
	{
		/// <summary>
		/// Converts CSV-value to a value of given type.
		/// </summary>
		/// <typeparam name="TTargetType">Target type.</typeparam>
		/// <param name="strValue">String value.</param>
		/// <param name="value">Converted value.</param>
		/// <returns>Returns true, if conversion successful. false otherwise.</returns>
		public bool TryConvertValue<TTargetType>(string strValue, out TTargetType value)
		{
			// On failure rawValue is the default for TTargetType, so the cast yields that default
			// rather than throwing.
			bool success = TryConvertValue(strValue, typeof(TTargetType), out var rawValue);
			value = (TTargetType)rawValue;
			return success;
		}

		/// <summary>
		/// Converts CSV-value to a value of given type.
		/// </summary>
		/// <param name="strValue">String value.</param>
		/// <param name="targetType">Target type.</param>
		/// <param name="value">Converted value.</param>
		/// <returns>Returns true, if conversion successful. false otherwise.</returns>
		public bool TryConvertValue(string strValue, Type targetType, out object value)
		{
			try
			{
				value = ConvertValue(strValue, targetType);
				return true;
			}
			catch
			{
				// A failed conversion returns false with the target type's default, never an
				// exception.
				value = targetType.GetDefaultValue();
				return false;
			}
		}

		/// <inheritdoc cref="ConvertValue(string,Type)"/>
		public TTargetType ConvertValue<TTargetType>(string strValue)
		{
			return (TTargetType)ConvertValue(strValue, typeof(TTargetType));
		}

		/// <summary>
		/// Converts CSV-value to a value of given type.
		/// </summary>
		/// <param name="strValue">String value.</param>
		/// <param name="targetType">Target type.</param>
		public object ConvertValue(string strValue, Type targetType)
		{
			try
			{
				object value;

				// Reference types and Nullable<T> both default to null, so an empty string maps to
				// null for them.
				bool isNullable = targetType.GetDefaultValue() == null;
				Type valueType = Nullable.GetUnderlyingType(targetType) ?? targetType;

				if (isNullable && string.IsNullOrEmpty(strValue))
					value = null;
				else if (valueType.IsEnum)
				{
					// Enum.Parse accepts numeric strings that name no member, so the value is
					// checked against the defined values.
					value = Enum.Parse(valueType, strValue);
					var enumValues = Enum.GetValues(valueType);
					if (System.Array.IndexOf(enumValues, value) == -1)
						throw new ArgumentOutOfRangeException(nameof(strValue));
				}
				else if (valueType == typeof(DateOnly))
				{
					// A full date-time such as "2024-03-05 10:00" is accepted and its time part
					// dropped; DateOnly.Parse runs only as the fallback.
					if (DateTime.TryParse(strValue, out var dateValue))
						value = DateOnly.FromDateTime(dateValue);
					else
						value = DateOnly.Parse(strValue);
				}
				else if (valueType == typeof(TimeOnly))
					value = TimeOnly.Parse(strValue);
				else if (valueType == typeof(DateTimeOffset))
					value = string.IsNullOrEmpty(strValue) ? null : DateTimeOffset.Parse(strValue);
				else if (valueType == typeof(bool) && int.TryParse(strValue, out var intValue) && (intValue == 0 || intValue == 1))
					value = intValue == 1;
				else
					value = Convert.ChangeType(strValue, valueType);
				return value;
			}
			catch (Exception ex)
			{
				// Any parse failure is rewrapped as InvalidCastException with the input and a
				// readable type name, keeping the cause as inner exception.
				var underlyingType = Nullable.GetUnderlyingType(targetType);
				string name = underlyingType != null ? $"Nullable<{underlyingType.Name}>" : targetType.Name;
				throw new InvalidCastException(string.Format(Resources.LocalizedText.CsvValueConverter_Exception_InvalidCast, strValue, name), ex);
			}
		}
	}
}
