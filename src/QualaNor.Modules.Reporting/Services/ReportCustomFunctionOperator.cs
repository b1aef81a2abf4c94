/*
 * Base for report functions that need application services. It holds the scope factory passed in
 * at construction. Functions without that need derive from ReportCustomFunctionOperatorBase
 * directly.
 */
using DevExpress.XtraReports.Expressions;
using Microsoft.Extensions.DependencyInjection;

namespace QualaNor.Modules.Reporting.Services
{
    /// <summary>
    /// Abstract base class for Custom Reporting functions.
    /// </summary>
    public abstract class ReportCustomFunctionOperator: ReportCustomFunctionOperatorBase
    {
        protected ReportCustomFunctionOperator(IServiceScopeFactory serviceScopeFactory)
        {
            ServiceScopeFactory = serviceScopeFactory;
        }

        public IServiceScopeFactory ServiceScopeFactory { get; }
    }
}
