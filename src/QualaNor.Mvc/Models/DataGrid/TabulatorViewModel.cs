/*
 * Tabulator widget view model: sensor type, text size, filter, column definitions and sorting
 * configuration kept as a JSON string.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.DataGrid;
using QualaNor.Core.Filters;

namespace QualaNor.Mvc.Models.DataGrid
{
    [JSViewModel]
    public class TabulatorViewModel : IWidgetViewModel
    {
        public Guid SensorTypeId { get; set; }

        public int TextSize { get; set; }

        public SensorIndexFilter Filter { get; set; }

        public TabulatorColumn[] Columns { get; set; }

        public string SortingConfigurationJson { get; set; }
    }
}
