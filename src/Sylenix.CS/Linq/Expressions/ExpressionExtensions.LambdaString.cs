/*
 * Turns a one-parameter lambda into readable text: the body's ToString output, with each access
 * through a parameter shown under the parameter's type name and each captured value replaced by
 * its current value. A recursive walk collects and evaluates the captured-value texts first, and
 * the string replacements run afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;

namespace Sylenix.Linq.Expressions
{
    public static partial class ExpressionExtensions
    {
        public static string ToLambdaString<T, TResult>(this Expression<Func<T, TResult>> expression)
        {
            var replacements = new Dictionary<string, string>();

            // Recursively traverse the tree and store the replacement
            WalkExpression(replacements, expression);

            var lambda = expression.Body.ToString();
            foreach (var parameter in expression.Parameters)
            {
                // For x => x.Age > 18 with x a Person, x.Age becomes Person.Age; the word boundary
                // keeps text such as ax. from matching x.
                lambda = Regex.Replace(lambda, @"\b" + parameter.Name + @"\.", parameter.Type.Name + ".");
            }
            foreach (var replacement in replacements)
            {
                lambda = lambda.Replace(replacement.Key, replacement.Value);
            }

            return lambda;
        }

        private static void WalkExpression(Dictionary<string, string> replacements, Expression expression)
        {
            // Only the listed node kinds are descended, so a captured value under any other node,
            // such as Not or an arithmetic operator, stays as its value(...) text.
            switch (expression.NodeType)
            {
                case ExpressionType.MemberAccess:
                case ExpressionType.Convert:
                    var key = expression.ToString();
                    // A captured variable prints as value(...).name. It is read by compiling and
                    // running that subexpression on its own, and a null result shows as NULL.
                    if (key.Contains("value("))
                    {
                        var value = Expression.Lambda(expression).Compile().DynamicInvoke()?.ToString() ?? "NULL";
                        if (!replacements.ContainsKey(key))
                        {
                            replacements.Add(key, value);
                        }
                    }
                    break;

                case ExpressionType.AndAlso:
                case ExpressionType.Equal:
                case ExpressionType.GreaterThan:
                case ExpressionType.GreaterThanOrEqual:
                case ExpressionType.LessThan:
                case ExpressionType.LessThanOrEqual:
                case ExpressionType.OrElse:
                    var body = (BinaryExpression)expression;
                    WalkExpression(replacements, body.Left);
                    WalkExpression(replacements, body.Right);
                    break;

                case ExpressionType.Call:
                    var call = (MethodCallExpression)expression;
                    foreach (var argument in call.Arguments)
                    {
                        WalkExpression(replacements, argument);
                    }
                    if (call.Object != null)
                    {
                        WalkExpression(replacements, call.Object);
                    }
                    break;

                case ExpressionType.Lambda:
                    var lambda = (LambdaExpression)expression;
                    WalkExpression(replacements, lambda.Body);
                    break;
            }
        }
    }
}
