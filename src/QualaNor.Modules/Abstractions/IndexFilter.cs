/*
 * Turns a filter's conditions into one LINQ predicate over TEntity. Subclasses yield conditions
 * from BuildExpression, and GetExpression joins them with And into a single predicate. The other
 * two overloads adapt that predicate, either to a source type through a selector or to plain
 * object for callers that only know IIndexFilter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using QualaNor.Modules.Interfaces;
using Sylenix.Observable.Models;
using Sylenix.Linq.Expressions;

namespace QualaNor.Modules.Abstractions;
public abstract class IndexFilter<TEntity> : ApiObservableGetter, IIndexFilter
{
    protected virtual IEnumerable<Expression<Func<TEntity, bool>>> BuildExpression() => Enumerable.Empty<Expression<Func<TEntity, bool>>>();

    public Expression<Func<TEntity, bool>> GetExpression()
    {
        var expressions = BuildExpression();

        // With no conditions the result is m => true, so every entity passes.
        var andExpression = expressions.Any()
            ? expressions.And()
            : (m => true);

        return andExpression;
    }

    public Expression<Func<TSource, bool>> GetExpression<TSource>(Expression<Func<TSource, TEntity>> selector)
    {
        var filter = this.GetExpression();
        // The result takes a TSource, runs the selector to reach the TEntity and then applies the
        // filter to it.
        var filterFromSource = selector.Compose(filter);
        return filterFromSource;
    }

    Expression<Func<object, bool>> IIndexFilter.GetExpression()
    {
        var filter = this.GetExpression();
        var parameter = Expression.Parameter(typeof(object), "m");
        // The object argument is cast to TEntity before the typed predicate is invoked, so it must
        // be a TEntity at run time.
        var invocation = Expression.Invoke(filter, Expression.Convert(parameter, typeof(TEntity)));
        return Expression.Lambda<Func<object, bool>>(invocation, parameter);
    }
}
