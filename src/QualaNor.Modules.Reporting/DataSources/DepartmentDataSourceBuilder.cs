/*
 * Supplies department rows to a report data source. ExecuteQuery turns its three optional
 * arguments into a department index filter and loads the matching departments with their company
 * and tags from a database context created in its own service scope. It returns them as an array,
 * and QueryMethodName reports that method's name.
 */
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Linq.Translations;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Filters;
using QualaNor.Modules.Reporting.DataSources.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace QualaNor.Modules.Reporting.DataSources
{
    [HighlightedClass]
    public class DepartmentDataSourceBuilder : ReportDataSourceBuilder
    {
        public override string DataSourceDisplayName => "Departments";
        protected override string QueryMethodName => nameof(this.ExecuteQuery);

        [HighlightedMember]
        public IList<Department>? ExecuteQuery(Guid? CompanyId, Guid? TagId, string? Name)
        {
            var filter = new DepartmentIndexFilter { CompanyId = CompanyId, TagId = TagId, Name = Name };
            // The scope and context are disposed when the method returns, so the query has to be
            // fully run inside it; ToArray does that before disposal.
            using var scope = ServiceScopeFactory.CreateScope(); using var dbContext = scope.ServiceProvider.GetRequiredService<CoreDbContext>();
            var query = dbContext.Departments.Include(m => m.Company).Include(m => m.Tags).Where(filter.GetExpression()).WithTranslations();
            return query.ToArray();
        }
    }
}
