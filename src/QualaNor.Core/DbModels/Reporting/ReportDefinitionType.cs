/*
 * Report (0) or MasterReport (1), with Grid declared equal to Report. Parsing "Grid" therefore
 * yields 0, and a switch cannot have separate case labels for Grid and Report.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels.Reporting;

public enum ReportDefinitionType
{
    [Display(nameof(ReportDefinitionType_Report), typeof(LocalizedText))]
    Report,

    [Display(nameof(ReportDefinitionType_MasterReport), typeof(LocalizedText))]
    MasterReport,

    /// <summary>Another name for Report.</summary>
    [Display(nameof(ReportDefinitionType_Report), typeof(LocalizedText))]
    Grid = Report
}
