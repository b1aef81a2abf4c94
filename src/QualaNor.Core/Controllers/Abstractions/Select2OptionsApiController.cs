/*
 * Serves Select2 dropdown options for an entity type over two POST endpoints: one returns a page
 * of options for a paging request, and the other resolves a single option by ID. Both read from
 * the DbSet query each subclass supplies and turn entities into options through the abstract
 * GetOption(TEntity). Their results are wrapped by ApiResponseBuilder.
 */
using System;
using System.Linq;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using QualaNor.Observable.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Modules.Controllers.Interfaces;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using System.Threading;
using System.Threading.Tasks;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Core.Controllers.Abstractions;

[Authorize]
public abstract class Select2OptionsApiController<TEntity, TFilter> : ApiController<TEntity>,
    ISelect2OptionsController<TEntity, TFilter> where TEntity : DbEntity
    where TFilter : IndexFilter<TEntity>, ISearchFilter
{
    protected Select2OptionsApiController(CoreDbContext dbContext) : base(dbContext)
    {
    }

    /// <summary>
    /// Query both endpoints read from; each subclass supplies it.
    /// </summary>
    protected abstract IQueryable<TEntity> DbSet { get; }

    [HttpPost]
    public virtual Task<ApiResponse<Select2QueryResponse>> GetOptions(PagingRequest<TEntity, TFilter> request,
        CancellationToken cancellationToken)
    {
        return ApiResponseBuilder.Create(async () =>
        {
            var results = await DbSet.Page(request).Execute(cancellationToken).ConfigureAwait(false);

            // more tells Select2 whether another page exists: with 45 total results, Skip 20 and
            // Take 20, 45 > 40 gives true, while Skip 40 gives false.
            return new Select2QueryResponse
            {
                more = results.TotalResultsCount > request.Skip + request.Take,
                results = results.Items.Select(m => GetOption(m))
            };
        });
    }

    [HttpPost]
    public ApiResponse GetOption(Guid id)
    {
        return ApiResponseBuilder.Create(() =>
        {
            try
            {
                // Lets the lookup match rows flagged as deleted. The flag lives on the shared
                // context, so the finally block sets it back to false, even when the item is
                // missing and an exception is thrown.
                db.IncludeDeleted = true;
                var item = DbSet.FirstOrDefault(m => m.ID == id);

                if (item is null)
                {
                    throw new InvalidOperationException(
                        $"Unable to find item of type '{typeof(TEntity).Name}' with {nameof(DbEntity.ID)} '{id}'.");
                }

                var option = GetOption(item);
                return option;
            }
            finally
            {
                db.IncludeDeleted = false;
            }
        });
    }

    /// <summary>
    /// Maps one entity to its Select2 option; both endpoints use it.
    /// </summary>
    protected abstract Select2Option GetOption(TEntity item);
}
