/*
 * Turns one property, or a chain of nested properties, of a row object into a CSV column. The
 * constructor fixes the header, the format string and an optional display unit from the attributes
 * of the last property. GetDisplayValue walks the chain, converts dates to the client's local time
 * and enums to display strings, scales the value into the display unit and formats it with the
 * given culture. RssiCsvColumn reads a nullable byte and skips the date and enum steps.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Sylenix;
using Sylenix.CS.Attributes;
using Sylenix.Linq;
using Sylenix.Reflection;
using Microsoft.AspNetCore.Http;
using QualaNor.Core.DbModels;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;

namespace QualaNor.Core.Classes.Csv
{
	public class CsvColumn
	{
		private readonly HttpContext httpContext;
		private readonly DisplaySettings displaySettings;
		protected readonly Unit displayUnit;
		protected readonly string displayFormat;

		public CsvColumn(HttpContext httpContext, DisplaySettings displaySettings, params PropertyInfo[] properties)
			: this(httpContext, displaySettings, null, properties)
		{
		}

		public CsvColumn(HttpContext httpContext, DisplaySettings displaySettings, string header, params PropertyInfo[] properties)
		{
			this.httpContext = httpContext;
			this.displaySettings = displaySettings;

			// An empty property list throws ArgumentException here, so Last() below always has a
			// property to return.
			PropertyChain = new PropertyInfoChain(properties);

			var property = PropertyChain.Properties.Last();

			// The DataAnnotations format wins over the Sylenix one; "{0}" is the plain fallback
			// when neither is present.
			displayFormat = property?.GetAttribute<System.ComponentModel.DataAnnotations.DisplayFormatAttribute>()?.DataFormatString ??
				property?.GetAttribute<Sylenix.CS.Attributes.DisplayFormatAttribute>()?.DataFormatString ??
				"{0}";

			var unitType = property?.GetAttribute<UnitTypeAttribute>();
			if (unitType != null)
			{
				displayUnit = this.displaySettings.GetDisplayUnit(unitType);
			}

			if (header != null)
			{
				Header = header;
			}
			else
			{
				// The display unit's name beats the property's own units. A name "Temperature"
				// with units "°C" gives the header "Temperature (°C)", and empty units give just
				// the name.
				var units = displayUnit?.DisplayName ?? property.GetUnits();
				var name = PropertyChain.GetDisplayName();

				Header = string.IsNullOrEmpty(units)
					? name
					: string.Format("{0} ({1})", name, units);
			}
		}

		public PropertyInfoChain PropertyChain { get; }
		public string Header { get; }

		public virtual string GetDisplayValue(object obj, CultureInfo culture)
		{
			var value = PropertyChain.GetValue(obj);
			if (value is DateTime time)
			{
				value = httpContext.ToClientLocalTime(time);
			}
			else if (value is DateTimeOffset offset)
			{
				value = httpContext.ToClientLocalTime(offset);
			}
			else if (value is Enum enumValue)
			{
				value = enumValue.ToDisplayString();
			}
			// The cast to double requires a numeric value whenever a display unit is set; an empty
			// value stays empty.
			var displayValue = value is null ? null : displayUnit?.FromStorageUnit((double)value) ?? value;

			// The value fills argument {0} of the format string, so "{0:F1}" turns 21.456 into
			// "21.5" under the invariant culture.
			return string.Format(culture, displayFormat, displayValue);
		}
	}

	public class PropertyInfoChain
	{
		public PropertyInfoChain(params PropertyInfo[] properties)
		{
			if (!properties.Any())
			{
				throw new ArgumentException("The PropertyInfoChain constructor requires at least one property.", nameof(properties));
			}

			Properties = properties;
		}

		public PropertyInfo[] Properties { get; }

		public object GetValue(object obj)
		{
			object currentObject = null;

			// Once an intermediate value is null, later properties are not read and the result
			// stays null. For a chain A.B.C where A is null, the chain returns null.
			for (int i = 0; i < Properties.Length; i++)
			{
				var property = Properties[i];

				if (i == 0)
				{
					currentObject = property.GetValue(obj);
				}
				else
				{
					if (currentObject != null)
					{
						currentObject = property.GetValue(currentObject);
					}
				}
			}

			return currentObject;
		}

		public string GetDisplayName()
		{
			// Properties displayed as "Sensor" and "Name" give the header "Sensor Name".
			return Properties
				.Select(m => m.GetDisplayName())
				.StringJoin(" ");
		}
	}

	public class RssiCsvColumn : CsvColumn
	{
		public RssiCsvColumn(HttpContext httpContext, DisplaySettings displaySettings, params PropertyInfo[] properties)
			: base(httpContext, displaySettings, properties)
		{
		}

		public RssiCsvColumn(HttpContext httpContext, DisplaySettings displaySettings, string header, params PropertyInfo[] properties)
			: base(httpContext, displaySettings, header, properties)
		{
		}

		public override string GetDisplayValue(object obj, CultureInfo culture)
		{
			// The unboxing cast means the chain must end in a byte or byte? value.
			var value = (byte?)PropertyChain.GetValue(obj);

			// With no display unit, the raw byte value is formatted as it is.
			var displayValue = displayUnit?.FromStorageUnit((double)value) ?? value;

			return string.Format(culture, displayFormat, displayValue);
		}
	}
}
