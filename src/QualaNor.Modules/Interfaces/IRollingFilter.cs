/*
 * Marks a filter whose paged results expire a set period after their earliest timestamp.
 */
using System;
using System.Linq.Expressions;

namespace QualaNor.Modules.Interfaces;

public interface IRollingFilter<TEntity>
{
    TimeSpan? RollingPeriod { get; set; }
    Expression<Func<TEntity, DateTimeOffset>> RollingTimestampExpression { get; }
}
