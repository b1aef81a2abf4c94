/*
 * Supplies the report designer with no connection strings. Both listing methods return empty
 * arrays, and both lookups by name throw NotSupportedException, so no named connection can be
 * listed or resolved through this provider. ReportingModule registers it as the scoped
 * IConfigConnectionStringProvider in place of the DevExpress one.
 */
using System;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.XtraReports.Web.ReportDesigner.Native.Services;
using DevExpress.XtraReports.Native.ReportDesigner.DataSourceWizard;
using DevExpress.XtraReports.Native.ReportDesigner.DataSourceWizard.Services;
using DevExpress.XtraReports.Web.ReportDesigner.DataAccess;
using DevExpress.XtraReports.Web.ReportDesigner.Services;
using DevExpress.XtraReports.Design;
using DevExpress.XtraReports.Service;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using static DevExpress.XtraReports.Native.Services.PersistentReportingServiceKeys;
using QualaNor.Core.Classes.Interfaces;
using QualaNor.Core;
using Microsoft.Extensions.Logging;
using DevExpress.Data.Entity;

using DevExpress.XtraReports.Web.ReportDesigner;

namespace QualaNor.Modules.Reporting.Services
{
    public class CustomConnectionStringsProvider : IConfigConnectionStringProvider, IConnectionStringsProvider
    {
        public CustomConnectionStringsProvider()
        {
        }

        public IConnectionStringInfo[] GetConfigFileConnections()
        {
            return [];
        }

        public IConnectionStringInfo[] GetConnections()
        {

            return [];
        }

        /// <summary>
        /// A lookup by name throws rather than returning null or an empty string, so a caller
        /// asking for any named connection gets an exception.
        /// </summary>
        public string GetConnectionString(string connectionStringName)
        {
            throw new NotSupportedException();
        }

        public IConnectionStringInfo GetConnectionStringInfo(string connectionStringName)
        {
            throw new NotSupportedException();
        }
    }
}
