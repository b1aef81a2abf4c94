/*
 * Pairs a property name with its display mode and its widget display mode, marked with the
 * JSViewModel attribute.
 */
using Sylenix.CS.Attributes;
using QualaNor.Client.Shared.Enums;

namespace QualaNor.Client.Shared.Models
{
	[JSViewModel]
	public class MeasurandDisplayConfig
	{
		public string PropertyName { get; set; }
		public MeasurandDisplayMode DisplayMode { get; set; }
		public WidgetMeasurandDisplayMode WidgetDisplayMode { get; set; }
	}
}
