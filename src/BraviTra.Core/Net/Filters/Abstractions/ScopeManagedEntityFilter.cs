/*
 * Extends the base filter with a scope filter mode and optional domain, customer and facility IDs,
 * for ScopeManagedEntity types.
 */
using BraviTra.Core.ViewModels.Server.Abstract;

namespace BraviTra.Core.Net.Filters.Abstractions;

public abstract class ScopeManagedEntityFilter<T> : IndexFilter where T : ScopeManagedEntity
{

	public ScopeFilterMode ScopeFilterMode { get; set; }
	public Guid? DomainId { get; set; }
	public Guid? CustomerId { get; set; }
	public Guid? FacilityId { get; set; }
}
