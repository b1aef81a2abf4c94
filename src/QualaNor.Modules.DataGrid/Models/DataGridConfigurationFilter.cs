using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Modules.DataGrid.Models;

/// <summary>
/// Options list of data grid views: the shared views and, when UserId is set, that user's own views.
/// </summary>
[JSViewModel]
public class DataGridConfigurationFilter : DbEntityIndexFilter<DataGridConfiguration>, ISearchFilter
{
    public string? SearchTerm { get; set; }

    public Guid? UserId { get; set; }

    protected override IEnumerable<Expression<Func<DataGridConfiguration, bool>>> BuildExpression()
    {
        var predicates = base.BuildExpression().ToList();

        predicates.Add(m => m.UserId == null || m.UserId == UserId);

        if (!string.IsNullOrEmpty(SearchTerm))
        {
            predicates.Add(m => m.Name != null && m.Name.ToUpper().Contains(SearchTerm.ToUpper()));
        }

        return predicates;
    }
}
