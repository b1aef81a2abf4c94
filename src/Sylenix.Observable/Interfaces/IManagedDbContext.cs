/*
 * Declares contracts for a filtered entity set, a context that can save changes, and a context
 * with an include-deleted switch. Resolve requires its context type to implement
 * IObservableDbContext.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Sylenix.Observable.Interfaces
{
    public interface IManagedDbSet<TEntity> : IOrderedQueryable<TEntity>
    {
        Expression<Func<TEntity, bool>> Filter { get; }
    }

    public interface IObservableDbContext
    {
        int SaveChanges();
    }
}

namespace Sylenix.Observable
{
    public interface IManagedDbContext
    {
        bool IncludeDeleted { get; set; }
    }
}
