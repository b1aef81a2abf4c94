using System.Linq.Expressions;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Modules.Abstractions;
using QualaNor.Observable.Models;

namespace QualaNor.Core.Filters.Abstractions;

/// <summary>
/// Narrows a query on scope-managed entities to a domain, customer and facility. In the default
/// mode only entities of the given scope match; in Access mode the entities shared from the
/// scopes above it (no customer, or no facility) match too.
/// </summary>
public abstract class ScopeManagedEntityFilter<TEntity> : DbEntityIndexFilter<TEntity>
    where TEntity : DbEntity, IScopeManagedEntity
{
    public ScopeFilterMode ScopeFilterMode { get; set; }

    public Guid? DomainId { get; set; }

    public Guid? CustomerId { get; set; }

    public Guid? FacilityId { get; set; }

    protected override IEnumerable<Expression<Func<TEntity, bool>>> BuildExpression()
    {
        var predicates = base.BuildExpression().ToList();

        if (DomainId.HasValue)
        {
            predicates.Add(m => m.DomainId == DomainId.Value);
        }

        if (ScopeFilterMode == ScopeFilterMode.Access)
        {
            if (CustomerId.HasValue)
            {
                predicates.Add(m => m.CustomerId == null || m.CustomerId == CustomerId.Value);
            }

            if (FacilityId.HasValue)
            {
                predicates.Add(m => m.FacilityId == null || m.FacilityId == FacilityId.Value);
            }
        }
        else
        {
            if (CustomerId.HasValue)
            {
                predicates.Add(m => m.CustomerId == CustomerId.Value);
            }

            if (FacilityId.HasValue)
            {
                predicates.Add(m => m.FacilityId == FacilityId.Value);
            }
        }

        return predicates;
    }
}
