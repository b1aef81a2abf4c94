/*
 * Combines lambda expressions into one new lambda by substituting bodies for parameters, so the
 * result stays an expression tree that a query provider can translate, not a compiled delegate.
 * Each method creates a fresh TSource parameter, moves each input lambda's body onto it, and
 * splices those bodies into the parameters of an outer lambda. All of the rewriting goes through
 * ReplaceParameter, which uses a visitor that swaps one parameter node for another expression.
 */
using System.Linq.Expressions;

namespace System.Linq.Expressions
{
    public static class ExpressionExtensions
    {
        /// <summary>
        /// Chains two selectors into one lambda: with c =&gt; c.Address and a =&gt; a.City, the
        /// result is x =&gt; x.Address.City.
        /// </summary>
        public static Expression<Func<TSource, TResult>> Compose<TSource, TIntermediate, TResult>(
            this Expression<Func<TSource, TIntermediate>> first,
            Expression<Func<TIntermediate, TResult>> second)
        {
            var param = Expression.Parameter(typeof(TSource));
            var newFirst = first.Body.ReplaceParameter(first.Parameters[0], param);
            // The first lambda's rewritten body replaces the second lambda's parameter, so the
            // second is evaluated on the first's result.
            var newSecond = second.Body.ReplaceParameter(second.Parameters[0], newFirst);

            return Expression.Lambda<Func<TSource, TResult>>(newSecond, param);
        }

        /// <summary>
        /// Feeds two selectors on the same source into a two-argument lambda. With (a, b) =&gt; a +
        /// b, o =&gt; o.Price and o =&gt; o.Tax, the result is x =&gt; x.Price + x.Tax.
        /// </summary>
        public static Expression<Func<TSource, TResult>> WithExpressionParameters<TSource, TParam1, TParam2, TResult>(
            this Expression<Func<TParam1, TParam2, TResult>> thirdExpression,
            Expression<Func<TSource, TParam1>> firstExpression,
            Expression<Func<TSource, TParam2>> secondExpression)
        {
            var param = Expression.Parameter(typeof(TSource));

            var newFirst = firstExpression.Body.ReplaceParameter(firstExpression.Parameters[0], param);
            var newSecond = secondExpression.Body.ReplaceParameter(secondExpression.Parameters[0], param);
            // The inserted bodies refer only to the new parameter, so the second replacement
            // cannot alter what the first one inserted.
            var newResult = thirdExpression.Body
                                .ReplaceParameter(thirdExpression.Parameters[0], newFirst)
                                .ReplaceParameter(thirdExpression.Parameters[1], newSecond);

            return Expression.Lambda<Func<TSource, TResult>>(newResult, param);
        }

        /// <summary>
        ///     <code>
        /// var customerIsElite = (Customer customer) => customer.rating == Ratings.Elite;
        /// var customerCanUpgrade = (Customer customer) => customer.rating == Ratings.Great || customer.rating == Ratings.Fair;
        /// var defaultTier = (Customer customer) => default(Tier?);
        /// var customerUpgradableTier = customerCanUpgrade.IfElse(customer => customer.NextTier, defaultTier);
        /// 
        /// var customerAdmin = new Customer { rating = Ratings.Elite };
        /// var customerGreat = new Customer { rating = Ratings.Great }; // Great customers can be upgraded to Elite
        /// var customerBad = new Customer { rating = Ratings.Bad };
        /// 
        /// var customerGreat_tier = customerUpgradableTier(customerGreat); // Tier.Elite
        /// var customerAdmin_tier = customerUpgradableTier(customerAdmin); // null (default(Tier?))
        /// var customerBad_tier = customerUpgradableTier(customerBad); // null (default(Tier?))
        /// </code>
        /// </summary>
        public static Expression<Func<TSource, TResult>> IfElse<TSource, TResult>(
            this Expression<Func<TSource, bool>> conditionExpression,
            Expression<Func<TSource, TResult>> whenTrueExpression,
            Expression<Func<TSource, TResult>> whenFalseExpression)
        {
            // A template whose conditional body has its three parameters swapped for the rewritten
            // condition and branch bodies, giving x => cond(x) ? t(x) : f(x), in which only the
            // chosen branch is evaluated.
            Expression<Func<bool, TResult, TResult, TResult>> boolExpression = (condition, param1, param2) => condition ? param1 : param2;
            var param = Expression.Parameter(typeof(TSource));

            var newCondition = conditionExpression.Body.ReplaceParameter(conditionExpression.Parameters[0], param);
            var newParam1 = whenTrueExpression.Body.ReplaceParameter(whenTrueExpression.Parameters[0], param);
            var newParam2 = whenFalseExpression.Body.ReplaceParameter(whenFalseExpression.Parameters[0], param);

            var result = boolExpression.Body
                            .ReplaceParameter(boolExpression.Parameters[0], newCondition)
                            .ReplaceParameter(boolExpression.Parameters[1], newParam1)
                            .ReplaceParameter(boolExpression.Parameters[2], newParam2);

            return Expression.Lambda<Func<TSource, TResult>>(result, param);
        }

        /// <summary>
        /// Builds x =&gt; value(x).CompareTo(other(x)) &lt; 0. For example, o =&gt; o.Start and o
        /// =&gt; o.End give o.Start.CompareTo(o.End) &lt; 0. The three methods that follow differ
        /// only in the operator.
        /// </summary>
        public static Expression<Func<TSource, bool>> IsLessThan<TSource, TParam>(
            this Expression<Func<TSource, TParam>> valueExpression,
            Expression<Func<TSource, TParam>> parameterExpression)
            where TParam : IComparable
        {
            // The result is a template; CompareTo fills its two parameters with the rewritten
            // selector bodies.
            Expression<Func<TParam, TParam, bool>> compareTo = (value, parameter) => value.CompareTo(parameter) < 0;

            return valueExpression.CompareTo(parameterExpression, compareTo);
        }

        public static Expression<Func<TSource, bool>> IsLessThanOrEqualTo<TSource, TParam>(
            this Expression<Func<TSource, TParam>> valueExpression,
            Expression<Func<TSource, TParam>> parameterExpression)
            where TParam : IComparable
        {
            Expression<Func<TParam, TParam, bool>> compareTo = (value, parameter) => value.CompareTo(parameter) <= 0;

            return valueExpression.CompareTo(parameterExpression, compareTo);
        }

        public static Expression<Func<TSource, bool>> IsGreaterThan<TSource, TParam>(
            this Expression<Func<TSource, TParam>> valueExpression,
            Expression<Func<TSource, TParam>> parameterExpression)
            where TParam : IComparable
        {
            Expression<Func<TParam, TParam, bool>> compareTo = (value, parameter) => value.CompareTo(parameter) > 0;

            return valueExpression.CompareTo(parameterExpression, compareTo);
        }

        public static Expression<Func<TSource, bool>> IsGreaterThanOrEqualTo<TSource, TParam>(
            this Expression<Func<TSource, TParam>> valueExpression,
            Expression<Func<TSource, TParam>> parameterExpression)
            where TParam : IComparable
        {
            Expression<Func<TParam, TParam, bool>> compareTo = (value, parameter) => value.CompareTo(parameter) >= 0;

            return valueExpression.CompareTo(parameterExpression, compareTo);
        }

        /// <summary>
        /// The general form behind the four comparison helpers; any two-parameter boolean template
        /// can be passed as compareTo.
        /// </summary>
        public static Expression<Func<TSource, bool>> CompareTo<TSource, TParam>(
            this Expression<Func<TSource, TParam>> valueExpression,
            Expression<Func<TSource, TParam>> parameterExpression,
            Expression<Func<TParam, TParam, bool>> compareTo)
            where TParam : IComparable
        {
            var param = Expression.Parameter(typeof(TSource));  // x

            var valueBodyWithNewParam      = valueExpression.Body.ReplaceParameter(valueExpression.Parameters[0], param);              // f(x)
            var parameterBodyWithNewParam  = parameterExpression.Body.ReplaceParameter(parameterExpression.Parameters[0], param);      // p(x)

            // The template's first parameter receives the value body and its second receives the
            // parameter body, so argument order sets the direction of the comparison.
            var newBody = compareTo.Body
                            .ReplaceParameter(compareTo.Parameters[0], valueBodyWithNewParam)
                            .ReplaceParameter(compareTo.Parameters[1], parameterBodyWithNewParam);

            return Expression.Lambda<Func<TSource, bool>>(newBody, param);
        }

        /// <summary>
        /// Returns a rewritten tree and leaves the input unchanged. Every occurrence is replaced,
        /// so a parameter used twice receives two copies of the inserted body.
        /// </summary>
        private static Expression ReplaceParameter(
            this Expression expression,
            ParameterExpression toReplace,
            Expression newExpression)
        {
            return new ParameterReplaceVisitor(toReplace, newExpression).Visit(expression);
        }

        private class ParameterReplaceVisitor
            : ExpressionVisitor
        {
            private readonly ParameterExpression from;
            private readonly Expression to;

            public ParameterReplaceVisitor(ParameterExpression from, Expression to)
            {
                this.@from = from;
                this.to = to;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                // Nodes are matched by reference, so a different parameter with the same name and
                // type is left alone.
                return node == @from
                                ? to
                                : node;
            }
        }
    }
}
