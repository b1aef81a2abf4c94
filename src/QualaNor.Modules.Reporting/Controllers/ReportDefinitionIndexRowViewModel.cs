/*
 * Carries one row for a report definition list, made of the stored definition plus its view path,
 * marked with JSViewModel.
 */
using Sylenix.CS.Attributes;

using QualaNor.Core.DbModels.Reporting;
using QualaNor.Modules.Reporting.Models;

namespace QualaNor.Modules.Reporting.Controllers;

[JSViewModel]
public class ReportDefinitionIndexRowViewModel
{
    public ReportDefinition ReportDefinition { get; set; }
    public ReportViewPath ReportViewPath { get; set; }
}
