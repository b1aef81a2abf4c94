using System.Linq.Expressions;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using QualaNor.SensorTypes;

namespace QualaNor.Mvc.Models.Filters.Abstractions;

/// <summary>
/// Each criterion that is set adds one condition and all must hold. Text criteria match anywhere
/// in the value, ignoring case; the search term matches the name or the display name.
/// </summary>
public abstract class AssetTypeIndexFilter<TAssetType> : DbEntityIndexFilter<TAssetType>, ISearchFilter
    where TAssetType : AssetType
{
    public string? SearchTerm { get; set; }

    public string? DisplayName { get; set; }

    public string? Name { get; set; }

    public Guid? CategoryId { get; set; }

    public bool? IsProbe { get; set; }

    protected override IEnumerable<Expression<Func<TAssetType, bool>>> BuildExpression()
    {
        var predicates = base.BuildExpression().ToList();

        if (!string.IsNullOrEmpty(SearchTerm))
        {
            predicates.Add(m => (m.Name != null && m.Name.ToUpper().Contains(SearchTerm.ToUpper()))
                || (m.DisplayName != null && m.DisplayName.ToUpper().Contains(SearchTerm.ToUpper())));
        }

        if (!string.IsNullOrEmpty(DisplayName))
        {
            predicates.Add(m => m.DisplayName != null && m.DisplayName.ToUpper().Contains(DisplayName.ToUpper()));
        }

        if (!string.IsNullOrEmpty(Name))
        {
            predicates.Add(m => m.Name != null && m.Name.ToUpper().Contains(Name.ToUpper()));
        }

        if (CategoryId.HasValue)
        {
            predicates.Add(m => m.CategoryId == CategoryId.Value);
        }

        if (IsProbe.HasValue)
        {
            predicates.Add(m => m.IsProbe == IsProbe.Value);
        }

        return predicates;
    }
}
