/*
 * Data grid widget kinds, Tabulator 0, GaugeGrid 1 and Video 2, each labelled from LocalizedText.
 * They are declared in the QualaNor.Mvc.Models.DataGrid namespace, which callers must import.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Mvc.Models.DataGrid;

public enum WidgetTypes
{
    [Display(nameof(WidgetTypes_Tabulator), typeof(LocalizedText))]
    Tabulator,

    [Display(nameof(WidgetTypes_GaugeGrid), typeof(LocalizedText))]
    GaugeGrid,

    [Display(nameof(WidgetTypes_Video), typeof(LocalizedText))]
    Video
}
