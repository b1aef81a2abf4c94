/*
 * Gives a filter predicate over object, so callers need not know the entity type.
 */
using System;
using System.Linq.Expressions;

namespace QualaNor.Modules.Interfaces;

public interface IIndexFilter
{
    Expression<Func<object, bool>> GetExpression();
}
