/*
 * Gauge widget view model carrying only a SensorIndexFilter.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Filters;

namespace QualaNor.Mvc.Models.DataGrid
{
    [JSViewModel]
    public class GaugeViewModel : IWidgetViewModel
    {
        public SensorIndexFilter Filter { get; set; }
    }
}
