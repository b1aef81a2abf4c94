/*
 * Declares the calls that feed option lists. One call pages and searches entities with a filter
 * that carries a search term. The other looks up a single option by its id. The second interface
 * fixes the id type to Guid.
 */
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;

namespace QualaNor.Modules.Controllers.Interfaces;

public interface ISelect2OptionsController<TEntity, TFilter, TEntityId> 
    where TFilter : IndexFilter<TEntity>, ISearchFilter
{
    Task<ApiResponse<Select2QueryResponse>> GetOptions(PagingRequest<TEntity, TFilter> request, System.Threading.CancellationToken cancellationToken);
    ApiResponse GetOption(TEntityId id);
}

/// <summary>
/// The options controller of entities keyed by a Guid.
/// </summary>
public interface ISelect2OptionsController<TEntity, TFilter> : ISelect2OptionsController<TEntity, TFilter, Guid>
    where TFilter : IndexFilter<TEntity>, ISearchFilter
{
}
