/*
 * Contract that returns available data sources as a string-keyed dictionary whose values are
 * untyped objects.
 */
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Security.Claims;

namespace QualaNor.Modules.Reporting.Services
{
    public interface IReportDataSourceProvider
    {
        Dictionary<string, Object> GetAvailableDataSources();
    }
}
