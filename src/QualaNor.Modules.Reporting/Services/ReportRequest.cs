using QualaNor.Core.DbModels.Reporting;

namespace QualaNor.Modules.Reporting.Services;

/// <summary>
/// What a report URL names, serialized as JSON: one revision (ID), the latest revision of a group
/// (ReportGroupId), and the master layout a grid report is printed inside (MasterReportId).
/// </summary>
public class ReportRequest
{
    public ReportRequest()
    {
    }

    public ReportRequest(ReportDefinition reportDefinition)
    {
        ID = reportDefinition.ID;
        ReportGroupId = reportDefinition.Revision?.GroupId;
        MasterReportId = reportDefinition.MasterReportId;
        ReportTitle = reportDefinition.Title;
        DocumentNumber = reportDefinition.DocumentNumber;
    }

    public Guid? ID { get; set; }

    public Guid? ReportGroupId { get; set; }

    public Guid? MasterReportId { get; set; }

    public string ReportTitle { get; set; }

    public string DocumentNumber { get; set; }
}

/// <summary>
/// Creates a report definition manager acting for the given user.
/// </summary>
public delegate QualaNor.Core.Classes.Interfaces.IReportDefinitionManager ReportDefinitionManagerFactory(QualaNor.Authentication.IAuthContext authContext);
