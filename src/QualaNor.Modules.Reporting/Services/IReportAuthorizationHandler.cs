/*
 * Contract that returns a true or false access decision for one ReportDefinition.
 */
using QualaNor.Core.DbModels.Reporting;

namespace QualaNor.Modules.Reporting.Services
{
    public interface IReportAuthorizationHandler
    {
        bool HasAccess(ReportDefinition reportDefinition);
    }
}
