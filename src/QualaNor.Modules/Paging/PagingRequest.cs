/*
 * Carries what a paging call needs: skip and take amounts, an empty-source flag, a filter,
 * ordering and a connection id. The generic subclasses retype Filter over one shared stored value,
 * so a filter set at any level is read by the others, and each getter casts it to its own type.
 */
using System.Text.Json.Serialization;
using Sylenix.CS.Attributes;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Modules.Paging;

public class PagingRequest<TEntity, TFilter> : PagingRequest<TEntity>
    where TFilter : IndexFilter<TEntity>
{
    new public TFilter? Filter        
    {
        get => (TFilter?)base.Filter;
        set => base.Filter = value;
    }
}

public class PagingRequest<TEntity> : PagingRequest
{
    new public IndexFilter<TEntity>? Filter
    {
        get => (IndexFilter<TEntity>?)base.Filter;
        set => base.Filter = value;
    }
}
public class PagingRequest
{
    public string? ConnectionId { get; set; }

    public int Skip { get; set; } = 0;
    /// <summary>
    /// Null means no limit; zero yields an empty page.
    /// </summary>
    public int? Take { get; set; }

    public bool IsEmptySourceRequest { get; set; }

    public IIndexFilter? Filter { get; set; }
    public OrderSelectorCollection? OrderBy { get; set; }
}
