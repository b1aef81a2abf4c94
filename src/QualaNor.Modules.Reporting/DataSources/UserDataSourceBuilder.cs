/*
 * Provides the Users report data source: the report engine calls ExecuteQuery with report
 * parameter values, which runs one query over users, with related entities loaded, filtered
 * through UserIndexFilter.
 */
using DevExpress.DataAccess.ObjectBinding;

using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Linq.Translations;

using QualaNor.Core.DbModels;
using QualaNor.Core.Filters;
using QualaNor.Modules.Reporting.DataSources.Abstractions;

namespace QualaNor.Modules.Reporting.DataSources;

[HighlightedClass]
public class UserDataSourceBuilder : ReportDataSourceBuilder
{
    public override string DataSourceDisplayName => "Users";

    protected override string QueryMethodName => nameof(ExecuteQuery);

    /// <summary>
    /// Argument names become report parameter names through the base class, so renaming one changes
    /// its [Parameters.Name] binding.
    /// </summary>
    [HighlightedMember]
    public IList<User> ExecuteQuery(bool? IsEnabled,string UserNumber,string FirstName,Guid? RoleId,string LastName,string FullName,Guid? CompanyId,Guid? DepartmentId,Guid? TagId)
    {
        using IServiceScope serviceScope = ServiceScopeFactory.CreateScope();
        using QualaNor.Core.Database.CoreDbContext dbContext = serviceScope.ServiceProvider.GetRequiredService<QualaNor.Core.Database.CoreDbContext>();

        // ToArray loads every matching row before the scope and context are disposed at method
        // exit, so the returned users already hold the included relations.
        return dbContext.Users
            .Include(m => m.Department)
            .Include(m => m.Company)
            .Include(m => m.Role)
            .Include(m => m.DayDoseLimit)
            .Include(m => m.MonthDoseLimit)
            .Include(m => m.QuarterDoseLimit)
            .Include(m => m.YearDoseLimit)
            .Where(new UserIndexFilter()
            {
                IsEnabled =IsEnabled,UserNumber =UserNumber,FirstName =FirstName,RoleId =RoleId,LastName =LastName,FullName =FullName,CompanyId =CompanyId,DepartmentId =DepartmentId,TagId =TagId
            }.GetExpression())
            .WithTranslations().ToArray();
    }
}
