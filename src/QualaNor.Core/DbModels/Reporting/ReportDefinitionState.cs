/*
 * Report definition states Draft 0, Published 1 and Archived 2, plus Live as a second name for 1.
 * Since Live equals Published, code cannot tell the two apart, and which name ToString returns for
 * the value 1 is not defined.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels.Reporting;

public enum ReportDefinitionState
{
    [Display(nameof(ReportDefinitionState_Draft), typeof(LocalizedText))]
    Draft,

    [Display(nameof(ReportDefinitionState_Published), typeof(LocalizedText))]
    Published,

    [Display(nameof(ReportDefinitionState_Archived), typeof(LocalizedText))]
    Archived,

    /// <summary>Another name for Published.</summary>
    [Display(nameof(ReportDefinitionState_Published), typeof(LocalizedText))]
    Live = Published
}
