/*
 * Base for orderers that sort a syncable entity query with forward keyset pagination, starting
 * after an optional reference entity. The keyset comes from the virtual ConfigureKeysetPagination,
 * which orders by ascending ID unless a subclass adds columns in front of it.
 */
using System;
using System.Linq;
using Sylenix.Observable.Interfaces;
using MR.EntityFrameworkCore.KeysetPagination;
using QualaNor.Modules.SyncQueueing.Ordering.Interfaces;

namespace QualaNor.Modules.SyncQueueing.Ordering.Abstractions;

public abstract class EntityOrderer<TEntity>
    : IEntityOrderer
where TEntity : class, ISyncableEntity {
    private readonly Lazy<KeysetQueryDefinition<TEntity>> keysetQueryDefinition;
    
    protected EntityOrderer() {
        // Built lazily so the virtual configuration runs on first Apply rather than inside the
        // base constructor, after any subclass is fully constructed.
        this.keysetQueryDefinition = new(() => KeysetQuery.Build<TEntity>(b => this.ConfigureKeysetPagination(b)));
    }
    
    public Type EntityType => typeof(TEntity);

    public virtual IQueryable<TEntity> Apply(IQueryable<TEntity> source, TEntity reference = null) {
        var context = source.KeysetPaginate(
            this.keysetQueryDefinition.Value,
            KeysetPaginationDirection.Forward,
            reference
        );

        return context.Query;
    }

    protected virtual KeysetPaginationBuilder<TEntity> ConfigureKeysetPagination(KeysetPaginationBuilder<TEntity> builder) =>
        builder.Ascending(m => m.ID);

    /// <summary>
    /// Non-generic entry point: the reference is cast directly to TEntity, so a reference of
    /// another type throws InvalidCastException.
    /// </summary>
    IQueryable IEntityOrderer.Apply(IQueryable source, ISyncableEntity reference) => this.Apply(source.Cast<TEntity>(), (TEntity)reference);
}
