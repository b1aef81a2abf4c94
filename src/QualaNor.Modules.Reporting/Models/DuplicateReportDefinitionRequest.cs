/*
 * Holds a report definition ID plus an optional new title string.
 */
using Sylenix.CS.Attributes;

namespace QualaNor.Modules.Reporting.Models;

[JSViewModel]
public class DuplicateReportDefinitionRequest
{
    public Guid ReportDefinitionId { get; set; }
    
    public string? NewReportDefinitionTitle { get; set; }
}
