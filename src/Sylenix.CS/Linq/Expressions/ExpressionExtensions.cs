/*
 * Combines boolean lambda predicates into one predicate with short-circuit AND or OR, pairwise or
 * over a sequence. The first predicate's parameter is rewritten to the second's, so the combined
 * body uses a single parameter, which the resulting lambda then declares.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;

namespace Sylenix.Linq.Expressions
{
    public static partial class ExpressionExtensions
    {
        /// <summary>
        /// Replaces one node, matched by reference, with another and rebuilds the tree around it;
        /// every other node is visited normally.
        /// </summary>
        private class SwapVisitor : ExpressionVisitor
        {
            private readonly Expression to;
            private readonly Expression from;

            public SwapVisitor(Expression from, Expression to)
            {
                this.from = from;
                this.to = to;
            }

            public override Expression Visit(Expression node)
            {
                return node == from ? to : base.Visit(node);
            }
        }

        /// <summary>
        /// For a =&gt; a.Age &gt; 18 and b =&gt; b.Active the result is b =&gt; ((b.Age &gt; 18)
        /// AndAlso b.Active).
        /// </summary>
        public static Expression<Func<TEntity, bool>> And<TEntity>(this Expression<Func<TEntity, bool>> expression1, Expression<Func<TEntity, bool>> expression2)
        {
            var combination = Expression.Lambda<Func<TEntity, bool>>
                  (
                        Expression.AndAlso
                  (
                                new SwapVisitor(expression1.Parameters[0], expression2.Parameters[0]).Visit(expression1.Body),
                                expression2.Body
                  ), expression2.Parameters);

            return combination;
        }

        /// <summary>
        /// An empty sequence yields null and a single element yields itself; otherwise the
        /// predicates are folded from the left. Count and ElementAt run on every pass, so the
        /// sequence is enumerated more than once.
        /// </summary>
        public static Expression<Func<TEntity, bool>> And<TEntity>(this IEnumerable<Expression<Func<TEntity, bool>>> expressions)
        {
            Expression<Func<TEntity, bool>> combination = null;
            for (var i = 0; i < expressions.Count(); i++)
            {
                var item = expressions.ElementAt(i);
                combination = i == 0 ? item : combination.And(item);
            }

            return combination;
        }

        public static Expression<Func<TEntity, bool>> Or<TEntity>(this Expression<Func<TEntity, bool>> expression1, Expression<Func<TEntity, bool>> expression2)
        {
            var combination = Expression.Lambda<Func<TEntity, bool>>
                  (
                        Expression.OrElse
                  (
                                new SwapVisitor(expression1.Parameters[0], expression2.Parameters[0]).Visit(expression1.Body),
                                expression2.Body
                  ), expression2.Parameters);

            return combination;
        }

        /// <summary>
        /// Folds the same way as the And overload, giving null for an empty sequence.
        /// </summary>
        public static Expression<Func<TEntity, bool>> Or<TEntity>(this IEnumerable<Expression<Func<TEntity, bool>>> expressions)
        {
            Expression<Func<TEntity, bool>> combination = null;
            for (var i = 0; i < expressions.Count(); i++)
            {
                var item = expressions.ElementAt(i);
                combination = i == 0 ? item : combination.Or(item);
            }

            return combination;
        }
    }
}
