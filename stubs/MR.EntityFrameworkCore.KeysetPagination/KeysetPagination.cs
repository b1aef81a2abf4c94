// Stand-in for MR.EntityFrameworkCore.KeysetPagination: keyset ordering and the "after the reference" predicate, built as EF-translatable expressions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace MR.EntityFrameworkCore.KeysetPagination
{
    /// <summary>
    /// Only Forward exists in this stub, while the library also offers Backward.
    /// </summary>
    public enum KeysetPaginationDirection
    {
        Forward,
    }

    public class KeysetPaginationBuilder<T>
        where T : class
    {
        internal List<(LambdaExpression Key, bool Descending)> Columns { get; } = new();

        public KeysetPaginationBuilder<T> Ascending<TProp>(Expression<Func<T, TProp>> key)
        {
            Columns.Add((key, false));
            return this;
        }

        public KeysetPaginationBuilder<T> Descending<TProp>(Expression<Func<T, TProp>> key)
        {
            Columns.Add((key, true));
            return this;
        }
    }

    public class KeysetQueryDefinition<T>
        where T : class
    {
        internal KeysetQueryDefinition(IReadOnlyList<(LambdaExpression Key, bool Descending)> columns)
        {
            Columns = columns;
        }

        internal IReadOnlyList<(LambdaExpression Key, bool Descending)> Columns { get; }
    }

    public static class KeysetQuery
    {
        public static KeysetQueryDefinition<T> Build<T>(Action<KeysetPaginationBuilder<T>> configure)
            where T : class
        {
            var builder = new KeysetPaginationBuilder<T>();
            configure(builder);
            if (builder.Columns.Count == 0)
                throw new InvalidOperationException("A keyset needs at least one column.");
            return new KeysetQueryDefinition<T>(builder.Columns.ToArray());
        }
    }

    public class KeysetPaginationContext<T>
    {
        internal KeysetPaginationContext(IQueryable<T> query)
        {
            Query = query;
        }

        /// <summary>The source filtered to the rows after the reference and ordered by the keyset.</summary>
        public IQueryable<T> Query { get; }
    }

    public static class KeysetPaginationExtensions
    {
        public static KeysetPaginationContext<T> KeysetPaginate<T>(this IQueryable<T> source, KeysetQueryDefinition<T> definition,
            KeysetPaginationDirection direction = KeysetPaginationDirection.Forward, T reference = null)
            where T : class
        {
            var query = source;
            if (reference != null)
                query = query.Where(BuildAfterPredicate(definition, reference));

            IOrderedQueryable<T> ordered = null;
            foreach (var (key, descending) in definition.Columns)
                ordered = ApplyOrder(ordered ?? query, key, descending, ordered != null);

            return new KeysetPaginationContext<T>(ordered);
        }

        private static IOrderedQueryable<T> ApplyOrder<T>(IQueryable<T> query, LambdaExpression key, bool descending, bool thenBy)
        {
            var name = (thenBy ? "ThenBy" : "OrderBy") + (descending ? "Descending" : "");
            var call = Expression.Call(typeof(Queryable), name, new[] { typeof(T), key.ReturnType }, query.Expression, Expression.Quote(key));
            return (IOrderedQueryable<T>)query.Provider.CreateQuery<T>(call);
        }

        /// <summary>(k1 after r1) OR (k1 == r1 AND k2 after r2) OR …, with "after" meaning greater for ascending and less for descending columns.</summary>
        private static Expression<Func<T, bool>> BuildAfterPredicate<T>(KeysetQueryDefinition<T> definition, T reference)
            where T : class
        {
            var parameter = Expression.Parameter(typeof(T), "m");
            Expression result = null;
            Expression equalSoFar = null;

            foreach (var (key, descending) in definition.Columns)
            {
                var column = new ParameterReplacer(key.Parameters[0], parameter).Visit(key.Body);
                var referenceValue = key.Compile().DynamicInvoke(reference);
                var value = ValueHolder.Create(referenceValue, key.ReturnType);

                var after = After(column, value, referenceValue, descending);
                var term = equalSoFar == null ? after : Expression.AndAlso(equalSoFar, after);
                result = result == null ? term : Expression.OrElse(result, term);

                var equal = Expression.Equal(column, value);
                equalSoFar = equalSoFar == null ? equal : Expression.AndAlso(equalSoFar, equal);
            }

            return Expression.Lambda<Func<T, bool>>(result, parameter);
        }

        private static Expression After(Expression column, Expression value, object referenceValue, bool descending)
        {
            var type = column.Type;
            if (type == typeof(bool))
            {
                // false < true: after false (ascending) is true; after true (descending) is false.
                var reference = (bool)referenceValue;
                if (!descending)
                    return reference ? Expression.Constant(false) : Expression.Equal(column, Expression.Constant(true));
                return reference ? Expression.Equal(column, Expression.Constant(false)) : Expression.Constant(false);
            }

            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying.IsPrimitive || underlying.IsEnum || underlying == typeof(decimal)
                || underlying == typeof(DateTime) || underlying == typeof(DateTimeOffset) || underlying == typeof(TimeSpan))
            {
                return descending ? Expression.LessThan(column, value) : Expression.GreaterThan(column, value);
            }

            // Guid, string and the like: CompareTo(..) against 0, which EF turns into a plain comparison.
            var compareTo = type.GetMethod(nameof(IComparable.CompareTo), new[] { type })
                ?? throw new NotSupportedException($"A keyset column of type {type} cannot be compared.");
            var compared = Expression.Call(column, compareTo, value);
            var zero = Expression.Constant(0);
            return descending ? Expression.LessThan(compared, zero) : Expression.GreaterThan(compared, zero);
        }

        private sealed class ParameterReplacer(ParameterExpression from, ParameterExpression to) : ExpressionVisitor
        {
            protected override Expression VisitParameter(ParameterExpression node) => node == from ? to : node;
        }

        /// <summary>Holds a reference value so that EF sends it as a query parameter rather than a constant.</summary>
        private sealed class ValueHolder<TValue>
        {
            public TValue Value { get; set; }
        }

        private static class ValueHolder
        {
            public static Expression Create(object value, Type type)
            {
                var holderType = typeof(ValueHolder<>).MakeGenericType(type);
                var holder = Activator.CreateInstance(holderType);
                holderType.GetProperty("Value").SetValue(holder, value);
                return Expression.Property(Expression.Constant(holder), "Value");
            }
        }
    }
}
